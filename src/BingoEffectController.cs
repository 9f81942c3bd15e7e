/*
 * Plays the bingo result sequence after a panel is opened, using a state machine that Update ticks
 * every frame. StartBingoDirection stores the server response and the end callback. The states
 * then run in order: lottery number, panel open, panel reward, one or more line effects and line
 * rewards, an optional completion effect and reward, a card-change toast, and End, which calls the
 * callback. Each reward-style state registers a touch action and the effects to clear, then enters
 * Waiting. ChangeNextStateAction runs that action, and leaving Waiting destroys those effects.
 * Line effects are kept separately and destroyed only at End.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class BingoEffectController : MonoBehaviour
{
    #region Effect Path

    private static readonly string LotEffectPath = "Default/Effects/Prefabs/Home/Bingo/2070101010/2070101010";
    private static readonly string PanelOpenEffectPath = "Default/Effects/Prefabs/Home/Bingo/2070101020/2070101020";
    private static readonly string BingoLineEffectPath = "Default/Effects/Prefabs/Home/Bingo/2070101040/2070101040";
    private static readonly string CompleteLetterEffectPath = "Default/Effects/Prefabs/Home/Bingo/2070101060/2070101060";
    private static readonly string BingoLetterEffectPath = "Default/Effects/Prefabs/Home/Bingo/2070101070/2070101070";
    private static readonly string CompleteEffectPath = "Default/Effects/Prefabs/Home/Bingo/2070101080/2070101080";
    private static readonly string CommonRewardEffectPath = "Default/Effects/Prefabs/Home/Basic/2010101010/2010101010";
    private static readonly string SpecialRewardEffectPath = "Default/Effects/Prefabs/Home/Basic/2010101070/2010101070";
    private static readonly string GetLetterEffectPath = "Default/Effects/Prefabs/Home/Basic/2010101020/2010101020";

    #endregion

    /// <summary>
    /// Local offsets passed to EffectManager.Play for effects spawned in the reward container;
    /// effects without an entry here are played without an offset.
    /// </summary>
    private static readonly Dictionary<EffectKey, Vector3> EffectOffsetDict = new Dictionary<EffectKey, Vector3>
    {
        {EffectKey.BingoLetterEffect, new Vector3(0, -44, 0)},
        {EffectKey.CommonRewardEffect, new Vector3(0, 118, 0)},
        {EffectKey.GetLetterEffect, new Vector3(0, -34, 0)},
        {EffectKey.CompleteLetterEffect, new Vector3(0, 3, 0)}
    };

    private static readonly string ChangeCardMessageKey = DictionaryKeys.Bingo.WillReplaceNextBingo;

    /// <summary>
    /// Seconds before the waiting collider accepts touches; EnterWaiting uses CompWaitTime instead
    /// when the response marks the card complete.
    /// </summary>
    private static readonly float WaitTime = 0.4f;

    private static readonly float CompWaitTime = 1.5f;

    /// <summary>
    /// Spacing between neighbouring line effects on the 3-wide card; Offset25PanelDistance is the
    /// spacing on the 5-wide card.
    /// </summary>
    private static readonly float Offset9PanelDistance = 125f;

    private static readonly float Offset25PanelDistance = 75f;

    /// <summary>
    /// An effect parent list with more than this many entries is treated as the 5-wide layout.
    /// </summary>
    private static readonly int TutorialCardPanelCount = 9;

    private static readonly int PanelCount9Card = 3;

    private static readonly int PanelCount25Card = 5;

    [SerializeField] private ButtonAction waitingCollider;

    [SerializeField] private GameObject waitingMask;

    [SerializeField] private GameObject effect3DContainer;

    [SerializeField] private GameObject rewardEffectContainer;

    [SerializeField] private GameObject bingoEffectParent;

    /// <summary>
    /// Effects to destroy when Waiting exits; SetWaitingStateTouchAction replaces the list before
    /// each entry into Waiting.
    /// </summary>
    private List<GameObject> effectList = new List<GameObject>();

    /// <summary>
    /// Line effects spawned in EnterBingoEffect; they survive every Waiting exit and are destroyed
    /// only in EnterEnd.
    /// </summary>
    private List<GameObject> bingoLineEffectList = new List<GameObject>();

    private StateMachine<EffectState> state;

    private MissionBingoView view;

    private MissionOpenPanelResponse panelOpenResponse;

    private System.Action callBack;

    /// <summary>
    ///   演出後のアクション.
    /// </summary>
    private System.Action touchAction;

    /// <summary>
    /// Read by EnterWaiting to decide whether the mask is shown; the lottery step sets it false,
    /// and the reward steps leave the default true.
    /// </summary>
    private bool isMaskOn = true;

    /// <summary>
    /// Position in bingo_incentives of the next line reward; StartBingoDirection resets it to 0 and
    /// EnterBingoReward advances it.
    /// </summary>
    private int bingoRewardIndex;

    private enum EffectKey
    {
        BingoLetterEffect = 0,
        CommonRewardEffect = 1,
        GetLetterEffect = 2,
        CompleteLetterEffect = 3
    }

    private enum EffectState
    {
        Waiting = 0,
        LotEffect = 1,
        OpenPanel = 2,
        PanelReward = 3,
        CheckBingo = 4,
        BingoEffect = 5,
        BingoReward = 6,
        CheckBingoRewardExist = 7,
        CompleteEffect = 8,
        CompleteReward = 9,
        ChangeCard = 10,
        End = 11
    }

    #region Function

    /// <summary>
    ///   初期化.
    /// </summary>
    /// <param name="view">MissionBingoView</param>
    public void Initialize(MissionBingoView view)
    {
        this.view = view;

        // Every state has only an enter action except Waiting, whose exit action clears effects
        // and input; StartBingoDirection drives this machine, so Initialize must run first.
        state = new StateMachine<EffectState>();
        state.AddState(EffectState.Waiting, EnterWaiting, exit: ExitWaiting);
        state.AddState(EffectState.LotEffect, EnterLotEffect);
        state.AddState(EffectState.OpenPanel, EnterOpenPanel);
        state.AddState(EffectState.PanelReward, EnterPanelReward);
        state.AddState(EffectState.CheckBingo, EnterCheckBingo);
        state.AddState(EffectState.BingoEffect, EnterBingoEffect);
        state.AddState(EffectState.BingoReward, EnterBingoReward);
        state.AddState(EffectState.CheckBingoRewardExist, EnterCheckBingoRewardExist);
        state.AddState(EffectState.CompleteEffect, EnterCompleteEffect);
        state.AddState(EffectState.CompleteReward, EnterCompleteReward);
        state.AddState(EffectState.ChangeCard, EnterChangeCard);
        state.AddState(EffectState.End, EnterEnd);

        // Touch input and the mask start disabled; only EnterWaiting turns them on.
        waitingCollider.Enabled = false;
        waitingCollider.gameObject.SetActive(false);
        waitingMask.gameObject.SetActive(false);
    }

    /// <summary>
    ///   演出開始.
    /// </summary>
    /// <param name="panelOpenResponse">パネル開封処理のレスポンス</param>
    /// <param name="callBack">終了後の挙動</param>
    public void StartBingoDirection(MissionOpenPanelResponse panelOpenResponse, System.Action callBack)
    {
        this.callBack = callBack;
        this.panelOpenResponse = panelOpenResponse;
        // Reset so that each run starts from the first line reward.
        bingoRewardIndex = 0;
        state.SetState(EffectState.LotEffect);
    }

    /// <summary>
    ///   次の演出開始.
    /// </summary>
    public void ChangeNextStateAction()
    {
        // Does nothing until a reward step has registered an action; that action moves the machine
        // out of Waiting.
        if (touchAction != null)
        {
            touchAction();
        }
    }

    /// <summary>
    ///   タッチ時のアクションを登録
    /// </summary>
    /// <param name="touchAction">タッチ時に起動するアクション</param>
    private void SetWaitingStateTouchAction(System.Action touchAction, List<GameObject> effectList, bool isMaskOn = true)
    {
        this.touchAction = touchAction;
        this.effectList = effectList;
        this.isMaskOn = isMaskOn;
    }

    /// <summary>
    ///   ビンゴラインのエフェクトの位置・回転を調整する. 
    /// </summary>
    /// <param name="coord">パネルの座標</param>
    /// <param name="effectGo">位置を調整するオブジェクト</param>
    private GameObject SetupLineEffectTransform(int coord, GameObject effectGo)
    {
        // Example on the 3-wide card: screenAmount is 3 and the distance 125, so rows coord 1..3
        // give y = 125, 0, -125, and columns coord 4..6 give x = -125, 0, 125 with a 90° rotation.
        // Coords 7 and 8 are the diagonals at -45° and 45°. On the 5-wide card, coord 1 gives y =
        // 2 × 75 = 150. Any other coord leaves the effect centred and unrotated.
        var panelList = view.CurrentPanelEffectParentList;
        // True when the effect parent list has more than 9 entries, which selects the 5-wide count
        // and spacing.
        var isNineCard = panelList.Count > TutorialCardPanelCount;
        var screenAmount = isNineCard ? PanelCount25Card : PanelCount9Card;
        
        var rotation = 0.0f;
        var pos = Vector3.zero;
        var axisDistance = isNineCard ? Offset25PanelDistance : Offset9PanelDistance;

        // 横方向のパネル
        if (1 <= coord && coord <= screenAmount)
        {
            // screenAmount / 2 + 1 is the middle row under integer division (3 gives 2, 5 gives
            // 3); the sign flip puts row 1 at the top.
            var num = -(coord - (screenAmount / 2 + 1));
            pos = new Vector3(0, axisDistance * num, 0);
        }
        // 縦方向のパネル
        else if (screenAmount + 1 <= coord && coord <= screenAmount * 2)
        {
            var num = coord - screenAmount - (screenAmount / 2 + 1);
            pos = new Vector3(axisDistance * num, 0, 0);
            rotation = 90;
        }
        // 右斜めのパネル
        else if (coord == screenAmount * 2 + 1)
        {
            rotation = -45;
        }
        // 左斜めのパネル
        else if (coord == screenAmount * 2 + 2)
        {
            rotation = 45;
        }

        effectGo.transform.localPosition = pos;
        // Rotate adds to the current local rotation rather than setting it.
        effectGo.transform.Rotate(0, 0, rotation);
        effectGo.transform.localScale = Vector3.one;
        return effectGo;
    }

    #endregion

    #region State

    private void EnterWaiting()
    {
        // MASK表示
        waitingMask.SetActive(isMaskOn);

        // コンプリートでない場合は画面タッチできるまでの時間を短くする
        var wait = WaitTime;
        if (panelOpenResponse.result.is_complete)
        {
            wait = CompWaitTime;
        }
        // The collider stays inactive until this timer fires, so touches during the first 0.4 s
        // (1.5 s on completion) do nothing.
        TimeManager.Instance.Add(wait, () =>
        {
            // タッチ禁止の解除
            waitingCollider.gameObject.SetActive(true);
            waitingCollider.Enabled = true;
        });
    }

    private void ExitWaiting()
    {
        // エフェクトの削除
        if (effectList != null)
        {
            // Destroys the effects of the step being left and empties their list.
            DestroyGameObjectInList(effectList);
        }

        waitingCollider.Enabled = false;
        waitingCollider.gameObject.SetActive(false);

        // MASK非表示
        waitingMask.SetActive(false);
    }

    private void EnterLotEffect()
    {
        // 抽選エフェクト再生
        var endLotteryEffect = EffectManager.Instance.Play(LotEffectPath, effect3DContainer, () =>
        {
        }, false);

        // 抽選エフェクトの番号更新
        var controller = endLotteryEffect.GetComponent<MissionBingoLotteryEffectController>();
        // Shows the opened panel's number; the controller shows values outside 0–99 as 0.
        controller.SetNumber(panelOpenResponse.result.opened_panel.number);

        // SEを再生
        SoundManager.Instance.PostEvent(SoundEvents.Se.Bingo.LotteryEffect);

        // Registered before entering Waiting because EnterWaiting reads isMaskOn at once; the
        // lottery effect is shown without the mask.
        SetWaitingStateTouchAction(() =>
        {
            // SEの停止
            SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopSeAll);

            state.SetState(EffectState.OpenPanel);
        }, new List<GameObject> { endLotteryEffect }, false);

        state.SetState(EffectState.Waiting);
    }

    private void EnterOpenPanel()
    {
        // ビューのパネルを取得
        var panelView = view.GetPanelByCoord(panelOpenResponse.result.opened_panel.coord);

        // パネルの取得
        panelView.Panel = panelOpenResponse.result.opened_panel;

        // パネルオープンエフェクト再生
        EffectManager.Instance.Play(PanelOpenEffectPath, panelView.PanelEffectParent, () =>
        {
            // The panel reward step starts only when the open effect reports that it has ended.
            state.SetState(EffectState.PanelReward);
        }, true);

        // SEを再生
        SoundManager.Instance.PostEvent(SoundEvents.Se.Bingo.PanelOpen);
    }

    private void EnterPanelReward()
    {
        // 報酬の取得
        var incentive = panelOpenResponse.result.opened_panel.incentive;
        var rewardId = incentive.Content.ContentId;

        // 報酬演出再生
        var commonEffect = EffectManager.Instance.Play(CommonRewardEffectPath, rewardEffectContainer, EffectOffsetDict[EffectKey.CommonRewardEffect]);

        // 報酬レア演出更新（石・ビンゴレターはレア表示）
        var commonRewardController = commonEffect.GetComponent<CommonRewardEffectController>();
        commonRewardController.SetData(incentive);

        // ビンゴレター演出再生
        var rewardEffect = EffectManager.Instance.Play(GetLetterEffectPath, rewardEffectContainer, EffectOffsetDict[EffectKey.GetLetterEffect]);

        // Both reward effects are handed to Waiting, so they are destroyed on the next touch.
        SetWaitingStateTouchAction(() =>
        {
            state.SetState(EffectState.CheckBingo);
        }, new List<GameObject> { commonEffect, rewardEffect });
        state.SetState(EffectState.Waiting);
    }

    private void EnterCheckBingo()
    {
        // When no line is completed, all line and completion steps are skipped and the flow goes
        // straight to End.
        if (panelOpenResponse.result.opened_lines.Count == 0)
        {
            state.SetState(EffectState.End);
            return;
        }

        state.SetState(EffectState.BingoEffect);
    }

    private void EnterBingoEffect()
    {
        // ビンゴライン分（複数出ることもあり得る）
        for (var i = 0; i < panelOpenResponse.result.opened_lines.Count; i++)
        {
            GameObject bingoLineEffect;
            // 再生エフェクトの中の最初のエフェクトの終了後に処理をする
            if (i == 0)
            {
                // ビンゴラインエフェクト再生
                bingoLineEffect = EffectManager.Instance.Play(BingoLineEffectPath, bingoEffectParent, () =>
                {
                    state.SetState(EffectState.BingoReward);
                }, false);
                SoundManager.Instance.PostEvent(SoundEvents.Se.Bingo.LineEffect);
            }
            else
            {
                bingoLineEffect = EffectManager.Instance.Play(BingoLineEffectPath, bingoEffectParent, (System.Action)null, false);
            }
            // The line's index is used as the coord that positions and rotates the effect.
            SetupLineEffectTransform(panelOpenResponse.result.opened_lines[i].index, bingoLineEffect);
            // Kept for EnterEnd and not passed to Waiting, so the lines stay visible across reward
            // touches.
            bingoLineEffectList.Add(bingoLineEffect);
        }
    }

    private void EnterBingoReward()
    {
        // 報酬演出再生
        var commonEffect = EffectManager.Instance.Play(CommonRewardEffectPath, rewardEffectContainer, EffectOffsetDict[EffectKey.CommonRewardEffect]);

        // 報酬レア演出更新（石・ビンゴレターはレア表示）
        var incentive = panelOpenResponse.result.bingo_incentives[bingoRewardIndex];
        commonEffect.GetComponent<CommonRewardEffectController>().SetData(incentive);

        // ビンゴレター演出再生
        var rewardEffect = EffectManager.Instance.Play(BingoLetterEffectPath, rewardEffectContainer, EffectOffsetDict[EffectKey.BingoLetterEffect]);
        SoundManager.Instance.PostEvent(SoundEvents.Se.Bingo.BingoLetter);

        // Advanced before waiting, so CheckBingoRewardExist sees how many rewards have already
        // been shown.
        bingoRewardIndex++;

        SetWaitingStateTouchAction(() =>
        {
            state.SetState(EffectState.CheckBingoRewardExist);
        }, new List<GameObject> { commonEffect, rewardEffect });
        state.SetState(EffectState.Waiting);
    }

    private void EnterCheckBingoRewardExist()
    {
        // Example with two opened lines: BingoReward runs at index 0, then at index 1; then the
        // check 2 < 2 fails and the flow moves on.
        if (bingoRewardIndex < panelOpenResponse.result.opened_lines.Count)
        {
            state.SetState(EffectState.BingoReward);
        }
        else
        {
            // Completion steps come only after every line reward, and only when the response marks
            // the card complete.
            if (panelOpenResponse.result.is_complete)
            {
                state.SetState(EffectState.CompleteEffect);
            }
            else
            {
                state.SetState(EffectState.End);
            }
        }
    }

    private void EnterCompleteEffect()
    {
        EffectManager.Instance.Play(CompleteEffectPath, rewardEffectContainer, () =>
        {
            // The completion reward waits for the completion effect to end.
            state.SetState(EffectState.CompleteReward);
        }, true);
		SoundManager.Instance.PostEvent(SoundEvents.Se.Bingo.CompleteFlash);
	}

    private void EnterCompleteReward()
    {
        // コンプリートレター演出再生
        var completeLetterEffect = EffectManager.Instance.Play(CompleteLetterEffectPath, rewardEffectContainer, EffectOffsetDict[EffectKey.CompleteLetterEffect]);
        SoundManager.Instance.PostEvent(SoundEvents.Se.Bingo.CompleteLetter);

        // 報酬演出再生
        var commonEffect = EffectManager.Instance.Play(SpecialRewardEffectPath, rewardEffectContainer, EffectOffsetDict[EffectKey.CommonRewardEffect]);

        // 報酬レア演出更新（コンプ報酬はレア表示なし）
        var incentive = panelOpenResponse.card.incentive;
        commonEffect.GetComponent<CommonRewardEffectController>().SetData(incentive, false);

        SetWaitingStateTouchAction(() =>
        {
            state.SetState(EffectState.ChangeCard);
        }, new List<GameObject> { completeLetterEffect, commonEffect });
        state.SetState(EffectState.Waiting);
    }

    private void EnterChangeCard()
    {
        // カード交換のメッセージを表示
        Toast.Open(Localizer.Translate(ChangeCardMessageKey), () =>
        {
            // End is entered only after the toast closes.
            state.SetState(EffectState.End);
        });
    }

    private void EnterEnd()
    {
        // ビンゴラインだけどうしても消せないので残しておく
        if (bingoLineEffectList.Count > 0)
        {
            DestroyGameObjectInList(bingoLineEffectList);
        }

        // コールバック
        callBack();
    }

    #endregion

    #region Utility

	private void DestroyGameObjectInList(List<GameObject> list)
	{
		// Each object must carry an EffectLifeController, whose Destroy removes it; the list is
		// then emptied so later passes do not iterate over removed objects.
		for (var i = 0; i < list.Count; i++)
		{
			var effect3DController = list[i].GetComponent<EffectLifeController>();
			effect3DController.Destroy();
		}
		list.Clear();
	}

	#endregion

	#region UnityEvent

	private void Update()
    {
        // state is null until Initialize runs, so Update does nothing before that.
        if (state != null)
        {
            state.Update();
        }
    }

    #endregion
}
