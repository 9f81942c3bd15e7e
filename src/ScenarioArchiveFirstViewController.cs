/*
 * Shows the first page of the archive and, through IsEnable, reports whether its slide-in
 * transition has finished.
 */
using UnityEngine;

/// <summary>
/// 初期画面
/// </summary>
public class ScenarioArchiveFirstViewController : MonoBehaviour
{
    // ビュー
    [SerializeField]
    [ObjectLabel("リスト全体へのスライド制御コンポーネント", typeof(ListSlideController))]
    protected ListSlideController listSlideController;

    /// <summary>
    /// 入力許可状態
    /// </summary>
    public bool IsEnable { get; protected set; }

    // 初期化
    private void Awake()
    {
        listSlideController.AttachToChildWithDelay();
    }

    /// <summary>
    /// リスト全体のスライドイン
    /// </summary>
    public void SlideIn()
    {
        // Input stays blocked from here until the completion callback of the transition sets
        // IsEnable back to true.
        IsEnable = false;
        // トランジション開始
        listSlideController.StartTransition(() =>
        {
            // トランジション終了
            IsEnable = true;
        });
    }
}
