using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// チャットワード編集のViewクラス
/// </summary>
public class ChatCustomizeView : MonoBehaviour
{
    /// <summary>
    /// Command
    /// </summary>
    private ChatCustomizeCommand command;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="command">Command</param>
    public void Init(ChatCustomizeCommand command)
    {
        // Must be called before any click handler fires, since each one uses the command.
        this.command = command;
    }

    /// <summary>
    /// カスタムのタブをクリックしたら呼ばれる処理
    /// </summary>
    public void OnClickCustomTab()
    {
        this.command.ChangeTab(false);
    }

    /// <summary>
    /// お気に入りのタブをクリックしたら呼ばれる処理
    /// </summary>
    public void OnClickFavoriteTab()
    {
        this.command.ChangeTab(true);
    }

    /// <summary>
    /// 定型文のセレクタ押したら呼ばれる処理
    /// </summary>
    /// <param name="index">選択された定型文のインデックス</param>
    public void OnClickSelector(int index, string key, bool isSelect)
    {
        // isSelect is the requested new state; the command may refuse it and leave the model
        // unchanged.
        this.command.UpdateSelectStatus(index, key, isSelect);
    }

    /// <summary>
    /// リセットボタンを押したら呼ばれる処理
    /// </summary>
    public void OnClickReset()
    {
        this.command.ResetSelect();
    }

    /// <summary>
    /// 戻るボタンを押したら呼ばれる処理
    /// </summary>
    public void OnClickBack()
    {
        this.command.CloseScene();
    }
}
