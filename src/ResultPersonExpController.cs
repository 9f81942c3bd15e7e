/*
 * Animates the player's rank experience bar on the result screen. Init reads the current rank and
 * experience from User, fills the labels and arms the bar with callbacks. During playback, each
 * rank up pauses the bar and opens a toast, and closing the toast resumes the bar through
 * StartExpTransition. SkipExpTransition jumps to the end and opens a single toast covering every
 * rank gained, with IsEnd set when that toast closes.
 */
using System;
using System.Linq;
using UnityEngine;
using Jalvezo.Common;

/// <summary>
/// プレイヤー経験値バーの制御を行います
/// </summary>
public class ResultPersonExpController : MonoBehaviour
{
    //ランクアップ時に表示するトーストのPath
    private static readonly string RankUpToast = "Default/Prefabs/UI/QuestResult/RankUpToast";

    /// <summary>
    /// 経験値アニメーションを制御するコンポーネント
    /// inspecter用
    /// </summary>
    [SerializeField]
    [ObjectLabel("経験値バー", typeof(PersonExpBarTransition))]
    private PersonExpBarTransition expBar;
    /// <summary>
    /// プレイヤーランクを表示するラベル
    /// inspecter用
    /// </summary>
    [ObjectLabel("プレイヤーランク", typeof(UILabel))]
    [SerializeField]
    private UILabel personRankLabel;
    /// <summary>
    /// プレイヤーが獲得した経験値を表示するラベル
    /// inspecter用
    /// </summary>
    [ObjectLabel("獲得経験値", typeof(UILabel))]
    [SerializeField]
    private UILabel getExpLabel;
    /// <summary>
    /// プレイヤーの次のレベルに必要な経験値を表示するラベル
    /// inspecter用
    /// </summary>
    [ObjectLabel("残り経験値", typeof(UILabel))]
    [SerializeField]
    private UILabel residueExpLabel;

    /// <summary>経験値アニメーションの完了判定</summary>
    public bool IsEnd { get; private set; }

    /// <summary>
    /// プレイヤーランク
    /// </summary>
    private int personRank;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="getExp">プレイヤーの獲得した経験値</param>
    public void Init(int getExp)
    {
        // The starting rank comes from the stored person info, and LevelUp and skip advance it
        // from there.
        personRank = User.Instance.PersonInfo.level;
        int exp = User.Instance.PersonInfo.exp;
        SetLevelText();

        // The earned amount is shown as a fixed number and is not animated.
        getExpLabel.text = getExp.ToString();

        //演出に必要な情報をすべて登録する
        expBar.InitTransition(
            exp,
            getExp,
            endEvent: SetResidueExpText,
            levelUpEvent: LevelUp,
            transitionEndEvent: EndTransitionExp);

        // The remaining experience is shown before playback starts, then refreshed by the bar's
        // end event.
        SetResidueExpText();
    }

    /// <summary>
    /// 経験値アニメーションを開始する
    /// </summary>
    public void StartExpTransition()
    {
        // Also runs when a rank-up toast closes, so the bar sound restarts each time playback
        // resumes.
        expBar.StartTransition();
        SoundManager.Instance.PostEvent(SoundEvents.Se.Result.PlayPersonExpBar);
    }

    /// <summary>
    /// tapなどで経験値アニメーションをスキップする処理
    /// </summary>
    public void SkipExpTransition()
    {
        // Skipping after the end does nothing, so a second toast cannot open.
        if (IsEnd)
            return;

        // For example, rank 5 with a return of 2 opens a 5-to-7 toast, and the label then shows 7.
        int levelUpCount = expBar.Skip();

        if (levelUpCount > 0)
        {
            // IsEnd waits for the toast to close, so the flow does not move on while it is
            // showing.
            OpenRankUpToast(personRank, personRank + levelUpCount, ()=> IsEnd = true);
            personRank += levelUpCount;
            SetLevelText();
        }
        else
        {
            // With no rank gained, there is no toast to wait for, so the end is marked at once.
            IsEnd = true;
        }
        SetResidueExpText();
        SoundManager.Instance.PostEvent(SoundEvents.Se.Result.StopPersonExpBar);
    }

    /// <summary>
    /// キャラクターがレベルアップした時に呼ばれるメソッド
    /// </summary>
    /// <param name="expOnGauge">切り捨てた経験値</param>
    private void LevelUp(int expOnGauge)
    {
        // The toast's close callback resumes the bar, which continues after the Pause below.
        OpenRankUpToast(personRank, personRank + 1, ()=> StartExpTransition());
        personRank++;
        SetLevelText();
        // The bar stops while the toast is up and stays paused until the toast closes.
        expBar.Pause();
        SoundManager.Instance.PostEvent(SoundEvents.Se.Result.StopPersonExpBar);
    }

    /// <summary>
    /// 経験値アニメーションが終了した時に呼ばれるメソッド
    /// </summary>
    private void EndTransitionExp()
    {
        SetResidueExpText();
        IsEnd = true;
        // The bar sound stops here because StartExpTransition started it.
        SoundManager.Instance.PostEvent(SoundEvents.Se.Result.StopPersonExpBar);
    }

    /// <summary>
    /// 表示するレベルの文字列を修正する
    /// </summary>
    private void SetLevelText()
    {
        personRankLabel.text = personRank.ToString();
    }


    /// <summary>
    /// プレイヤーの次の級になるために必要な経験値を表示する
    /// </summary>
    private void SetResidueExpText()
    {
        // The remaining amount is read from the bar, so it reflects the bar's current position.
        residueExpLabel.text = expBar.ExpOfUntilNextLv.ToString();
    }

    /// <summary>
    /// ランクアガリ時に表示するランクと次ランクに必要な経験値が表示されているトーストを表示する
    /// </summary>
    private void OpenRankUpToast(int rank, int nextRnak, Action endEvent)
    {
        Toast.Open(
            RankUpToast,
            (instance) =>
            {
                RankUpToastController ctrl = instance.GetComponent<RankUpToastController>();
                // The toast is set up with the rank before and after the gain.
                ctrl.Init(rank, nextRnak);
            },
            endEvent,
            false
        );
    }
}
