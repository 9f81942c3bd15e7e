using System;
using System.Collections.Generic;
using Peldaria;
using UnityEngine;

/// <summary>
/// Runs the two kinds of tutorial. Dialog tutorials (TutorialType) show their pages once, in a
/// CustomPopup. Tap tutorials (TutorialScreenPhase) cover the screen with a mask, open a hole over
/// the marked target (TutorialHoleMarker) and step through the phase's TutorialScreenMaster rows;
/// a phase runs only once the game permitted it and until it has ended. Seen dialogs and ended
/// phases are kept as bit flags in PlayerPrefs (DIALOG_TUTORIAL_FLAGS, TAP_TUTORIAL_FLAGS).
/// </summary>
public class TutorialController : MonoBehaviour
{
	private static TutorialController instance;

	public static TutorialController Instance
	{
		get {
			if (instance == null) {
				var obj = new GameObject("TutorialController");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<TutorialController>();
			}
			return instance;
		}
	}

	private readonly HashSet<TutorialScreenPhase> permittedPhases = new HashSet<TutorialScreenPhase>();
	private TutorialScreenPhase? currentPhase;
	private TutorialInfo.ClickMaskInfo currentInfo;
	private TutorialMaskController mask;
	private bool holePlaced;

	/// <summary>Whether a tap tutorial is running.</summary>
	public bool IsStartedTutorial { get { return currentPhase.HasValue; } }

	public bool IsEnded(TutorialScreenPhase phase)
	{
		return (PlayerPrefsUtil.GetInt(PrefKey.TAP_TUTORIAL_FLAGS, 0) & (1 << (int)phase)) != 0;
	}

	/// <summary>Allows the phases to start (StartTutorial runs only permitted phases).</summary>
	public void PermitTutorialScreenPhase(params TutorialScreenPhase[] phases)
	{
		foreach (var phase in phases) {
			permittedPhases.Add(phase);
		}
	}

	/// <summary>Marks as ended the phases the player's state shows to be done already.</summary>
	public void AdjustTutorialPhase()
	{
		if (TutorialUserStatePhaseHelper.IsEndFirstQuest) {
			SetEnded(TutorialScreenPhase.quest_1_1);
		}
		if (!TutorialUserStatePhaseHelper.IsNewTutorialUser) {
			return;
		}
		if (TutorialUserStatePhaseHelper.HasTutorialCharacter) {
			SetEnded(TutorialScreenPhase.tutorial_gacha);
		}
		if (TutorialUserStatePhaseHelper.IsEndJobMasterRarity3) {
			SetEnded(TutorialScreenPhase.rarity3_job_master);
		}
		if (TutorialUserStatePhaseHelper.IsEndEvolutionRarity3) {
			SetEnded(TutorialScreenPhase.rarity3_evolution);
		}
		if (TutorialUserStatePhaseHelper.IsEndJobMasterRarity4) {
			SetEnded(TutorialScreenPhase.rarity4_job_master);
		}
		if (TutorialUserStatePhaseHelper.IsEndEvolutionRarity4) {
			SetEnded(TutorialScreenPhase.rarity4_evolution);
		}
	}

	/// <summary>Starts the first of the phases that is permitted and not ended (none if a tap tutorial runs).</summary>
	public void StartTutorial(params TutorialScreenPhase[] phases)
	{
		if (IsStartedTutorial) {
			return;
		}
		foreach (var phase in phases) {
			if (permittedPhases.Contains(phase) && !IsEnded(phase)) {
				Begin(phase, false);
				return;
			}
		}
	}

	/// <summary>Shows the dialog tutorial of type the first time; onEnd runs when it closes (at once if already seen).</summary>
	public void StartTutorial(TutorialType type, Action onEnd = null)
	{
		int flags = PlayerPrefsUtil.GetInt(PrefKey.DIALOG_TUTORIAL_FLAGS, 0);
		int bit = 1 << (int)type;
		TutorialInfo.DialogInfo info = (flags & bit) != 0 ? null : TutorialInfo.CreateDialogInfo(type);
		if (info == null) {
			if (onEnd != null) {
				onEnd();
			}
			return;
		}
		CustomPopup.Open(TutorialDialogController.PrefabPath,
			go => go.GetComponent<TutorialDialogController>().Init(info),
			null,
			() => {
				PlayerPrefsUtil.SetInt(PrefKey.DIALOG_TUTORIAL_FLAGS, PlayerPrefsUtil.GetInt(PrefKey.DIALOG_TUTORIAL_FLAGS, 0) | bit);
				PlayerPrefsUtil.Save();
				if (onEnd != null) {
					onEnd();
				}
			});
	}

	/// <summary>Shows the running tap tutorial again after a scene change (its "return" steps).</summary>
	public void CheckStartedTapTutorial()
	{
		if (currentPhase.HasValue && mask == null) {
			Begin(currentPhase.Value, true);
		}
	}

	/// <summary>Stops the running tap tutorial; with isEnd set its phase counts as ended.</summary>
	public void ForceEndCurrentTapTutorial(bool isEnd)
	{
		if (!currentPhase.HasValue) {
			return;
		}
		if (isEnd) {
			SetEnded(currentPhase.Value);
			currentPhase = null;
		}
		currentInfo = null;
		DestroyMask();
	}

	/// <summary>Hides the tutorial mask (the tutorial keeps its place).</summary>
	public void HideMask()
	{
		if (mask != null) {
			mask.gameObject.SetActive(false);
		}
	}

	/// <summary>A tap on a marked target (TutorialHoleMarker): the step goes on, or its page takes a tap from then on.</summary>
	public void OnClickHole(string markerKey)
	{
		if (currentInfo != null && currentInfo.MarkerKeyIsEquals(markerKey)) {
			if (currentInfo.IsTapHole) {
				Next();
			} else {
				mask.SetEnabledEntireMaskCollider(true);
			}
		}
	}

	private void Begin(TutorialScreenPhase phase, bool isReturn)
	{
		var info = TutorialInfo.CreateClickMaskInfo(phase, isReturn);
		currentPhase = phase;
		if (info == null) {
			if (!isReturn) {
				EndPhase();
			}
			return;
		}
		if (mask == null) {
			mask = TutorialMaskController.Create(true);
		}
		Show(info);
	}

	private void Show(TutorialInfo.ClickMaskInfo info)
	{
		currentInfo = info;
		info.IsUsed = true;
		holePlaced = false;
		mask.gameObject.SetActive(true);
		mask.HideHole();
		if (info.IsDrawHole) {
			PlaceHole();
		}
		if (info.IsDrawDescription) {
			mask.InitDescriptionUI(info.Description, info.IsDrawHole);
		} else {
			mask.HideDescriptionUI(info.IsDrawHole);
		}
		// A step without a tap target goes on with a tap anywhere on the mask; where its hole shows a target, once the
		// target has been tapped.
		mask.SetEnabledEntireMaskCollider(!info.IsDrawHole);
		mask.SetEvent(() => {
			if (currentInfo == info && !info.IsTapHole) {
				Next();
			}
		});
	}

	private void Next()
	{
		if (currentInfo == null) {
			return;
		}
		if (currentInfo.NextInfo != null) {
			Show(currentInfo.NextInfo);
		} else {
			EndPhase();
		}
	}

	private void EndPhase()
	{
		if (currentPhase.HasValue) {
			SetEnded(currentPhase.Value);
		}
		currentPhase = null;
		currentInfo = null;
		DestroyMask();
	}

	private void SetEnded(TutorialScreenPhase phase)
	{
		PlayerPrefsUtil.SetInt(PrefKey.TAP_TUTORIAL_FLAGS, PlayerPrefsUtil.GetInt(PrefKey.TAP_TUTORIAL_FLAGS, 0) | (1 << (int)phase));
		PlayerPrefsUtil.Save();
		permittedPhases.Remove(phase);
	}

	private void DestroyMask()
	{
		if (mask != null) {
			Destroy(mask.gameObject);
			mask = null;
		}
	}

	/// <summary>Puts the hole over the marker of the current step, once the marker exists.</summary>
	private void PlaceHole()
	{
		foreach (var marker in FindObjectsOfType<TutorialHoleMarker>()) {
			if (!currentInfo.MarkerKeyIsEquals(marker.MarkerKey)) {
				continue;
			}
			UIWidget target = marker.Widget;
			if (target == null) {
				return;
			}
			Vector3 local = mask.Mask.transform.InverseTransformPoint(target.transform.position);
			mask.InitHole(new Rect(local.x, local.y, target.width, target.height), false);
			holePlaced = true;
			return;
		}
	}

	private void Update()
	{
		if (currentInfo != null && currentInfo.IsDrawHole && !holePlaced && mask != null) {
			PlaceHole();
		}
	}
}
