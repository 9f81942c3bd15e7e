/*
 * Plays a one-shot reward effect for a mission-all-clear or area-clear bonus that other code
 * stored in the application cache. Play takes the cached incentive out of the cache, and a
 * two-state machine built in Awake drives the display. Entering Play shows the effect and a mask
 * that becomes tappable after half a second. Entering End, from a mask tap or a missing cache
 * entry, runs the end callback once and hides everything. Awake must run before Play, because Play
 * uses the state machine.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class AreaAndMissionClearBonusEffectController : MonoBehaviour
{
	// 報酬取得を格納するキー
	public static readonly string MissionAllClearIncentiveKey = "MissionAllClearIncentive";
	public static readonly string AreaClearIncentiveKey = "AreaClearIncentive";

	[SerializeField] private CommonRewardEffectController effectController;
	[SerializeField] private ButtonAction mask;

	private StateMachine<PlayState> state;
	private IncentiveMaster incentive;
	private System.Action endAction;

	// クリア報酬タイプ
	public enum ClearType {
		MissionAllClear, // ミッション全クリア
		AreaClear, // エリアクリア
	}

	private bool IsCacheExist(ClearType type)
	{
		var key = (int)type == (int)ClearType.MissionAllClear ? MissionAllClearIncentiveKey : AreaClearIncentiveKey;
		return Jackpot.ApplicationCache.Instance.ContainsKey(key) && (Jackpot.ApplicationCache.Instance.Get<IncentiveMaster>(key) != null);
	}

	public void Play(ClearType type, System.Action endAction = null)
	{
		this.endAction = endAction;

		// キャッシュにデータなければ終了
		if (!IsCacheExist(type)) {
			state.SetState(PlayState.End);
			return;
		}

		var key = (int)type == (int)ClearType.MissionAllClear ? MissionAllClearIncentiveKey : AreaClearIncentiveKey;
		incentive = Jackpot.ApplicationCache.Instance.Get<IncentiveMaster>(key);
		// Removing the entry means each stored reward plays at most once.
		Jackpot.ApplicationCache.Instance.Remove(key);

		state.SetState(PlayState.Play);
	}

	public void OnClickMask() => state.SetState(PlayState.End);

	private void OnEnterPlay()
	{
		effectController.SetData(incentive, true);
		mask.gameObject.SetActive(true);
		mask.ActionEnabled = false;
		effectController.gameObject.SetActive(true);

		// Taps are ignored for 0.5 s, so the effect can't be dismissed the moment it appears.
		TimeManager.Instance.Add(0.5f, () => {
			mask.ActionEnabled = true;
		});
	}

	private void OnEnterEnd()
	{
		if (endAction != null) {
			endAction.Invoke();
			// Cleared so a second entry into End does not call the callback again.
			endAction = null;
		}

		incentive = null;

		effectController.gameObject.SetActive(false);
		mask.ActionEnabled = false;
		mask.gameObject.SetActive(false);
	}

	private enum PlayState {
		Play,
		End
	}

	private void Awake()
	{
		state = new StateMachine<PlayState>();
		state.AddState(PlayState.Play, OnEnterPlay);
		state.AddState(PlayState.End, OnEnterEnd);

		// 初期状態では非表示
		effectController.gameObject.SetActive(false);
		mask.Enabled = true;
		mask.gameObject.SetActive(false);
	}
}
