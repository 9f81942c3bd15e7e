/*
 * Shows a chat message in a balloon and hides it after two seconds. Update adds frame time while
 * the balloon is open and closes it once the total reaches ShowMessageTime.
 */
using UnityEngine;

/// <summary>
/// クエスト（マルチ）中のチャットのバルーン
/// </summary>
public class QuestMultiUIChatBalloon : MonoBehaviour
{
    /// <summary>メッセージを表示する時間</summary>
    private static readonly float ShowMessageTime = 2f;
    /// <summary>表示開始からの経過時間</summary>
    private float deltaTime;
    /// <summary>表示中か</summary>
    private bool isOpen;

    /// <summary>バルーンのコンポーネント</summary>
    [SerializeField, ObjectLabel("バルーンコンポーネント", typeof(Balloon))]
    private Balloon balloon;
    /// <summary>テキスト</summary>
    [SerializeField, ObjectLabel("テキストラベル", typeof(UILabel))]
    private UILabel textLabel;

    /// <summary>
    /// メッセージを設定して表示する
    /// </summary>
    /// <param name="message">メッセージ</param>
    public void Open(string message)
    {
        this.textLabel.text = message;
        this.balloon.Open();
        this.isOpen = true;
        // Resetting the timer gives a new message the full two seconds, even if a message was
        // already showing.
        this.deltaTime = 0f;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        this.balloon.Close();
        this.isOpen = true;
        this.deltaTime = 0f;
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        if(this.isOpen)
        {
            this.deltaTime += Time.deltaTime;
            // At 60 frames per second (about 0.0167 s each), this comparison first succeeds around
            // the 120th frame after opening.
            if(ShowMessageTime <= this.deltaTime)
            {
                this.balloon.Close();
                this.deltaTime = 0f;
                this.isOpen = false;
            }
        }
    }
}
