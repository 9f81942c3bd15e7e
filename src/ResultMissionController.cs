/*
 * Shows three quest missions and animates the ones cleared in this run. Init counts missions
 * cleared before and records the indexes of newly cleared ones in clearMissionIndex. StartUpdate
 * plays each new clear with staggered delays, and the last one moves the scene to MissionComplete
 * if all three are now cleared, or to MissionEnd otherwise. In MissionComplete, a tap seen in
 * OnUpdate plays the completion reward and then moves to MissionEnd.
 */
using Peldaria;
using Jalvezo.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエスト結果シーンでのミッション演出を制御します
/// </summary>
public class ResultMissionController : QuestResultBaseController
{
    /// <summary>ミッションの最大数</summary>
    private static readonly int MissionMax = 3;
    /// <summary>ミッション達成エフェクトのPath</summary>
    private static readonly string ClearEffet = "Default/Effects/Prefabs/Home/QuestResult/2120101110/2120101110";
    /// <summary>ミッション完了報酬エフェクトのPath</summary>
    private static readonly string RewordEffet = "Default/Effects/Prefabs/Home/Basic/2010101070/2010101070";
    /// <summary>各演出開始の遅延時間</summary>
    private static readonly float StartDelay = 0.3f;
    /// <summary>ミッション達成時の上から流れてくる槍の演出との間隔</summary>
    private static readonly float ClearEffectPlayMargin = 0.5f;
    /// <summary>ミッション達成時星が出るまでの時間</summary>
    private static readonly float ShowStarDelay = 0.33f;
    /// <summary>ミッション達成時ミッションの文字が出るまでの時間</summary>
    private static readonly float ShowClearDelay = 0.1f;
    /// <summary>演出終了時の遅延時間</summary>
    private static readonly float EndDelay = 0.5f;
    /// <summary>コンプリート報酬演出の遅延時間</summary>
    private static readonly float CompleteDelay = 0.25f;
    /// <summary>コンプリート報酬演出の開始時の遅延時間</summary>
    private static readonly float CompleteEffetViewDelay = 0.4f;
    /// <summary>演出終了後のボタン表示時間</summary>
    private static readonly float WaitCompViewDelay = 8f;

    /// <summary>
    /// コンプリート演出の親オブジェクト
    /// inspecter用
    /// </summary>
    [ObjectLabel("コンプリート演出の親オブジェクト", typeof(GameObject))]
    [SerializeField]
    private GameObject compRewardContainer;
    /// <summary>
    /// ミッション単体の表示情報
    /// inspecter用
    /// </summary>
    [ObjectLabel("報酬表示リストの制御コンポーネント", typeof(ResultRewardListItemController))]
    [SerializeField]
    private ResultRewardListItemController[] rewardItems = new ResultRewardListItemController[MissionMax];

    /// <summary>完了時に表示するボーナス情報</summary>
    private IncentiveMaster completeReward;
    /// <summary>達成したミッション数</summary>
    private int clearMissionCount;
    /// <summary>すでに達成している数</summary>
    private int alreadyClearedCount;
    /// <summary>演出を行った数</summary>
    private int viewEffectCount;
    /// <summary>演出を行ったかどうか</summary>
    private bool isViewReword;

    /// <summary>
    /// 今回の達成数
    /// </summary>
    public int ClearMissionCount { get { return clearMissionCount; } }
    
    /// <summary>演出を行うかどうか</summary>
    public bool IsShow
    {
        // For example, three missions cleared before this run give false.
        get { return alreadyClearedCount < MissionMax; }
    }

    /// <summary>
    /// ミッション情報を登録
    /// </summary>
    /// <param name="missions">達成したミッションリスト</param>
    /// <param name="lastMissionStatus">ミッション達成結果</param>
    /// <param name="clearMission">クリア済みのミッション</param>
    /// <param name="completeReward">完了報酬情報</param>
    public void Init(List<QuestMissionMaster> missions, List<QuestMission> lastMissionStatus, List<QuestMissionMaster> clearMission, IncentiveMaster completeReward)
    {
        // The count comes from the clearMission list. StartUpdate's final state change waits for
        // the number of played effects to equal it.
        clearMissionCount = clearMission.Count;
        this.completeReward = completeReward;
        // missions must hold at least MissionMax entries, and rewardItems must too.
        for (int i = 0; i < MissionMax; i++)
        {
            int missionId = missions[i].id;
            QuestMission status = lastMissionStatus.Find((missionStatus) =>
            {
                return missionStatus.quest_mission_m_id == missionId;
            });
            // A mission with no status entry counts as not cleared before.
            bool isClear = status != null ? status.cleared : false;
            if (!isClear)
            {
                // A mission not cleared before but present in clearMission was cleared in this
                // run, so its row index is queued for the effect.
                if (clearMission.Find((mission) =>
                {
                    return mission.id == missionId;
                }) != null)
                {
                    clearMissionIndex.Add(i);
                }
            }
            else
            {
                // Missions cleared before are not animated again.
                alreadyClearedCount++;
            }
            // Rows for new clears start in the uncleared look; ShowClearEffect switches them
            // later.
            rewardItems[i].Init(missions[i].Content, missions[i].Achievement, isClear);
        }

    }

    /// <summary>シーンが開始された時に呼ばれた処理</summary>
    protected override void OnAwake()
    {
    }

    /// <summary>シーンが開始された時に呼ばれた処理</summary>
    protected override void OnStart()
    {
    }

    /// <summary>毎フレーム呼ばれる処理</summary>
    protected override void OnUpdate()
    {
        if (isViewReword)
        {
            // The completion reward is shown once, so later taps are ignored.
            return;
        }

        // タップされたら、コンプリート報酬を表示する
        if (isTouch && sceneController.State == QuestResultSceneController.ResultState.MissionComplete)
        {
            // The flag is set before the call so a tap on the next frame cannot start it twice.
            isViewReword = true;
            ViewCompleteReword();
        }
    }

    /// <summary>状態が演出開始へ遷移した時に呼ばれた処理</summary>
    protected override void StartUpdate()
    {
        if (clearMissionCount == 0)
        {
            // With nothing new cleared, the scene skips the effects and the completion reward.
            sceneController.State = QuestResultSceneController.ResultState.MissionEnd;
            return;
        }
        TimeManager.Instance.Add(StartDelay, () =>
        {
            // After the initial 0.3 seconds, the effects are spaced 0.5 seconds apart; two indexes
            // start at 0 and 0.5.
            float delay = 0f;
            foreach (int index in clearMissionIndex)
            {
                TimeManager.Instance.Add<ResultRewardListItemController>(delay, (item) =>
                {
                    Action nextEvent = null;
                    // The count rises in playback order, so only the effect that reaches
                    // clearMissionCount gets the state change.
                    viewEffectCount++;
                    if (viewEffectCount == clearMissionCount)
                    {
                        nextEvent = () =>
                        {
                            // For example, one mission cleared before plus two now reaches 3, so
                            // the completion reward state follows.
                            if (alreadyClearedCount + clearMissionCount >= MissionMax)
                            {
                                sceneController.State = QuestResultSceneController.ResultState.MissionComplete;
                            }
                            else
                            {
                                sceneController.State = QuestResultSceneController.ResultState.MissionEnd;
                            }
                        };
                    }
                    // The running count also picks the sound, so each clear in a run plays a
                    // different sound.
                    ShowClearEffect(item, viewEffectCount, nextEvent);
                }, rewardItems[index]);
                delay += ClearEffectPlayMargin;
            }
        });
    }

    /// <summary>結果の状態へ遷移した時に呼ばれた処理</summary>
    protected override void SetEndStatus()
    {
    }

    /// <summary>
    /// ミッション単体の表示件数を更新する
    /// </summary>
    /// <param name="num">リストの番号</param>
    /// <param name="info">クリアしたミッション</param>
    private void InitListItem(int num, QuestMissionMaster info)
    {
        // Sets a row to the cleared look directly, without any effect.
        rewardItems[num].Init(info.Content, info.Achievement, true);
    }

    /// <summary>
    /// Row indexes of missions cleared in this run, filled by Init and walked by StartUpdate.
    /// </summary>
    List<int> clearMissionIndex = new List<int>();
    /// <summary>ミッション達成時のエフェクト再生</summary>
    private void ShowClearEffect(ResultRewardListItemController item, int count, Action endEvent = null)
    {
        // The star appears at 0.33 seconds and the clear text 0.1 seconds later, followed by
        // endEvent; the effect and sound below start at once.
        TimeManager.Instance.Add(ShowStarDelay, () =>
        {
            item.ShowStar();
            TimeManager.Instance.Add(ShowClearDelay, () =>
            {
                item.ShowClear();
                if (endEvent != null)
                {
                    endEvent();
                }
            });
        });
        EffectManager.Instance.Play(ClearEffet, item.gameObject);
        // The sound event name is the prefix followed by the count, so the second clear uses the
        // prefix plus "2".
        SoundManager.Instance.PostEvent(SoundEvents.Se.Result.PlayMissionClearPrefix + count);
    }

    /// <summary>コンプリート報酬演出を表示する</summary>
    private void ViewCompleteReword()
    {
        // The container is shown first so the reward effect, played 0.4 seconds later, has an
        // active parent.
        compRewardContainer.SetActive(true);
        TimeManager.Instance.Add(CompleteEffetViewDelay, () =>
        {
            GameObject reward = EffectManager.Instance.Play(RewordEffet, compRewardContainer.gameObject);
            CommonRewardEffectController ctrl = reward.GetComponent<CommonRewardEffectController>();
            ctrl.SetData(completeReward, doubleText: true);
        });
        // The state moves to MissionEnd 0.9 seconds after the tap, 0.5 seconds after the reward
        // effect starts.
        TimeManager.Instance.Add(CompleteEffetViewDelay + EndDelay, () =>
        {
            sceneController.State = QuestResultSceneController.ResultState.MissionEnd;
        });
    }
}
