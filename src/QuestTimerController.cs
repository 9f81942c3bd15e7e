/*
 * Shows the per-turn timer bar above the character being operated and drives its effects through a
 * small state machine. Awake registers the states with their enter, update and exit handlers and
 * starts in None. Init must run before SetOperationUnit moves the machine to Start, which picks
 * Decrement or BonusDecrement; from there it moves through Pause, the alert states and End as
 * QuestTimeManager reports changes. Hide drops the machine back to None. While it is not None,
 * Update also moves the bar after the unit and refreshes the chain panel count.
 */
using UnityEngine;
using Jalvezo.Common;
using Jalvezo.Utils;

public class QuestTimerController : MonoBehaviour {
	private static readonly string TimerBarUIPrefabPath = "Default/Prefabs/Quest/UI/TimerBar";
    private static readonly Vector3 TimerViewOffeset = new Vector3(-60, 100, 0);

    /// <summary>
    /// Created on first access through Instance, on a new game object hidden from the hierarchy.
    /// </summary>
    private static QuestTimerController instance;
    private QuestUITimerBar timer;
    private QuestCharacterUnit operationUnit;
    private Camera camera;

	// 時間関係の処理は QuestTimeManager クラスに委譲
    private StateMachine<TimerState> state;
    private QuestTimeManager questTimeManager;

    // 再計算するとき以外使わない変数
    private int  totalPanel = 0;
    private Vector3 unitPosition = Vector3.zero;

	public static QuestTimerController Instance {
		get {
			if (instance == null) {
				var gameObject = new GameObject("QuestTimerController");
				instance = gameObject.AddComponent<QuestTimerController>();
				gameObject.hideFlags = HideFlags.HideInHierarchy;
			}
			return instance;
		}
	}

    private bool IsTimeAlert {
        get {
            // The alert starts once remaining time falls to AlertTime or below.
            return questTimeManager.AlertTime >= questTimeManager.RemainTime;
        }
    }

    private bool IsPauseAlert {
        get {
            return QuestConstantManager.Instance.OperationPauseAlertTime >= questTimeManager.RemainPauseTime;
        }
    }

    private bool IsEnd {
        get {
            // Compares for exact equality, so End is entered only when RemainTime is exactly zero.
            return questTimeManager.RemainTime == 0;
        }
    }

    public void Init(UIWidget container, Camera camera) {
        this.camera = camera;
        this.questTimeManager = QuestTimeManager.Instance;

        GameObject timerPrefab = Instantiate(Resources.Load(TimerBarUIPrefabPath)) as GameObject;
        this.timer = timerPrefab.GetComponent<QuestUITimerBar>();
        Unity.AddChild(container.gameObject, timerPrefab);

        this.timer.SetProgressValue(1.0f);
        this.timer.SetBonusProgressValue(0f);
        this.timer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only starts the timer from None. If it is already running, just the followed unit changes.
    /// The reset caches force Update to reposition the bar and resend the panel count unless the
    /// new values happen to equal them.
    /// </summary>
    public void SetOperationUnit(QuestCharacterUnit unit) {
        this.operationUnit = unit;
        if (state.CurrentState == TimerState.None) {
            state.SetState(TimerState.Start);
            unitPosition = Vector3.zero;
            totalPanel = -1;
        }
    }

    public void Hide() {
        state.SetState(TimerState.Hide);
    }

    private void SetProgress() {
        timer.SetProgressValue(questTimeManager.RemainTime / questTimeManager.StandardTime);
    }

    /// <summary>
    /// With a bonus of 5 and a current time of 2 the ratio is (5 - 2) / 5. A non-positive bonus
    /// shows an empty bonus bar.
    /// </summary>
    private void SetBonusProgress() {
        timer.SetBonusProgressValue(
            questTimeManager.BonusTime <= 0 ?
                0 :
                (questTimeManager.BonusTime - questTimeManager.CurrentTime) / questTimeManager.BonusTime);
    }

    #region ステート

    /// <summary>
    /// Entered for one step and immediately replaced by one of the decrement states, depending on
    /// whether bonus time is active.
    /// </summary>
    private void EnterStart() {
        timer.gameObject.SetActive(true);
        if (questTimeManager.IsBonusTime) {
            state.SetState(TimerState.BonusDecrement);
        } else {
            state.SetState(TimerState.Decrement);
        }
    }

    private void EnterDecrement() {
        SetProgress();
        SetBonusProgress(); 
    }

    /// <summary>
    /// Shared by Decrement and DecrementAlert. End is checked only once the state is already
    /// DecrementAlert, so the alert state is always passed through before End.
    /// </summary>
    private void UpdateDecrement() {
        SetProgress();
        if (questTimeManager.IsTimerPause) {
            state.SetState(TimerState.Pause);
        } else if (IsTimeAlert) {
            if (state.CurrentState != TimerState.DecrementAlert) {
                state.SetState(TimerState.DecrementAlert);
            } else if (IsEnd) {
                state.SetState(TimerState.End);
            }
        }
    }

    /// <summary>
    /// Only the bonus bar moves here. When bonus time runs out, control falls back to normal
    /// Decrement.
    /// </summary>
    private void UpdateBonusDecrement() {
        SetBonusProgress();
        if (questTimeManager.IsTimerPause) {
            state.SetState(TimerState.Pause);
        } else if (!questTimeManager.IsBonusTime) {
            state.SetState(TimerState.Decrement);
        } else if (IsEnd) {
            state.SetState(TimerState.End);
            this.timer.DismissPauseEffect();
        }
    }

    private void EnterPause() {
        SetProgress();
        SetBonusProgress();
        timer.DismissAlertingEffect();
        timer.ShowPauseEffect();
        if (questTimeManager.IsAddTime) {
            timer.ShowTimeAddEffect(questTimeManager.IsBonusTime);
        }
    }

    private void EnterPauseAlert() {
        timer.ShowPauseAlertingEffect();
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayTimePauseDanger);
    }

    /// <summary>
    /// Shared by Pause and PauseAlert. On resume it picks the alert, bonus or normal decrement
    /// state and clears the pause effect. The PauseAlert check stops the state being re-entered
    /// every frame, which would restart its sound.
    /// </summary>
    private void UpdatePause() {
        if (!questTimeManager.IsTimerPause) {
            if (IsTimeAlert) {
                state.SetState(TimerState.DecrementAlert);
            } else if (questTimeManager.IsBonusTime) { 
                state.SetState(TimerState.BonusDecrement);
            } else {
                state.SetState(TimerState.Decrement);
            }
            timer.DismissPauseEffect();
        } else if (IsPauseAlert && state.CurrentState != TimerState.PauseAlert) {
            state.SetState(TimerState.PauseAlert);
        } else if (IsEnd) {
            state.SetState(TimerState.End);
            timer.DismissPauseEffect();
        }
    }

    private void ExitPauseAlert() {
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.StopTimePauseDanger);
    }

    private void EnterDecremanetAlert() {
        timer.ShowAlertingEffect();
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayTimeDanger);
    }

    private void ExitDecrementAlert() {
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.StopTimeDanger);
    }

    private void EnterEnd() {
        timer.DismissAlertingEffect();
    }

    /// <summary>
    /// Returns straight to None, so Update stops driving the machine until SetOperationUnit starts
    /// it again.
    /// </summary>
    private void EnterHide() {
        timer.gameObject.SetActive(false);
        state.SetState(TimerState.None);
    }
    
    #endregion

	/// ----------- MonoBehaviour イベント -----------
    private void Awake() {
        this.state = new StateMachine<TimerState>();

        this.state.AddState(TimerState.None, null, null);
        this.state.AddState(TimerState.Start, this.EnterStart, null);
        this.state.AddState(TimerState.Decrement, this.EnterDecrement, this.UpdateDecrement);
        this.state.AddState(TimerState.BonusDecrement, this.EnterDecrement, this.UpdateBonusDecrement);
        this.state.AddState(TimerState.Pause, this.EnterPause, this.UpdatePause);
        // The alert states register an exit handler so their looping danger sound stops whenever
        // they are left.
        this.state.AddState(TimerState.PauseAlert, this.EnterPauseAlert, this.UpdatePause, this.ExitPauseAlert);
        this.state.AddState(TimerState.DecrementAlert, this.EnterDecremanetAlert, this.UpdateDecrement, this.ExitDecrementAlert);
        this.state.AddState(TimerState.End, this.EnterEnd, null);
        this.state.AddState(TimerState.Hide, this.EnterHide);
        
        // Starting in None keeps Update idle until SetOperationUnit is called.
        this.state.SetState(TimerState.None);
    }

    private void Update () { 
        if (state.CurrentState != TimerState.None) {
            this.state.Update();

            // プレイヤーが動いたら設定し直し
            if (unitPosition !=  operationUnit.transform.position) {
                unitPosition = operationUnit.transform.position;
                var p = Unity.GetNGUIPosition(operationUnit.gameObject, camera, 640f);
                timer.transform.localPosition = p + TimerViewOffeset;
            }
        
            // パネルの収集数が増えたら設定し直し
            int newTotalPanel = QuestChainManager.Instance.CurrentUnitCounter;
            if (newTotalPanel != totalPanel) {
                totalPanel = newTotalPanel;
                timer.SetPanelCount(totalPanel);
            }
        }
	}

    private enum TimerState {
        None, Start, Decrement, BonusDecrement, Pause, PauseAlert, DecrementAlert, End, Hide
    }
}
