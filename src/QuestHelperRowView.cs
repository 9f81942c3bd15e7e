/*
 * One helper row in the departure list, built on PersonRowView. Initialize shows the label for the
 * helper's relation type, tints supporters' background green and passes leader, name, level and
 * comment to the base row. A tap selects the helper through the ticket command, but only when one
 * was given. A long press opens a helper detail toast unless the tutorial is running. The two
 * slide methods run a 600-distance slide left or right from a given start position.
 */
using UnityEngine;
using Jalvezo.Utils;
using Jalvezo.Common;
using System;

// ヘルパーテーブルの1行
public class QuestHelperRowView : PersonRowView
{
	private const string PrefabPath = "Default/Prefabs/UI/QuestDeparture/HelperRowView";

	private static readonly Color DefaultBgColor = Color.white;
	private static readonly Color SupporterBgColor = new Color(0f, 1f, 0.25f); // 緑みを強くかける

	[SerializeField] private UISprite bg;
	[SerializeField] private UILabel friendLabel;
	[SerializeField] private UILabel adventurerLabel;
	[SerializeField] private UILabel supporterLabel;

	public Helper Helper { get; private set; }

	private DepartureTicketCommand ticketCommand;

	/// <summary>
	/// Rows created without a ticket command are display-only.
	/// </summary>
	private bool CanTouchup => ticketCommand != null;

	// 実体化
	public static QuestHelperRowView Spawn()
	{
		return Unity.LoadPrefab(PrefabPath).GetComponent<QuestHelperRowView>();
	}

	// 初期化
	public void Initialize(Helper helper, DepartureTicketCommand ticketCommand = null)
	{
		this.Helper = helper;
		this.ticketCommand = ticketCommand;

		friendLabel.gameObject.SetActive(     helper.Type == Helper.RelationType.Friend);
		adventurerLabel.gameObject.SetActive( helper.Type == Helper.RelationType.Adventurer);
		supporterLabel.gameObject.SetActive(  helper.Type == Helper.RelationType.Supporter);

		if (helper.Type == Helper.RelationType.Supporter) {
			bg.color = SupporterBgColor;
		} else {
			bg.color = DefaultBgColor;
		}

		// The base overload fills the shared person fields after the helper-specific labels are
		// set.
		Initialize(helper.Leader, helper.Name, helper.Level, helper.Comment);
	}

	public void OnTouchup()
	{
		if (CanTouchup) {
			ticketCommand.UpdateHelper(this.Helper);
		}
	}

	public void OnThumbLongPress()
	{
		if (TutorialController.Instance.IsStartedTutorial) return;

		var toast = CustomStackPopupManager.Instance.OpenToast("Default/Prefabs/UI/Common/HelperDetailToastView", true, 5f, null, null).GetComponent<HelperDetailToastView>();
		toast.Initialize(this.Helper);
	}

	public void StartTransitonToLeft(Vector3 from, Action callback)
	{
		StartTransiton(from, SlideTransition.TransitionDistance._600, SlideTransition.TransitionDirection.Left, callback);
	}
	public void StartTransitonToRight(Vector3 from, Action callback)
	{
		StartTransiton(from, SlideTransition.TransitionDistance._600, SlideTransition.TransitionDirection.Right, callback);
	}

	private void StartTransiton(Vector3 from, SlideTransition.TransitionDistance distance, SlideTransition.TransitionDirection direction, Action callback)
	{
		// The row is placed at the start position before a SlideTransition is attached. The
		// transition destroys itself when done and does not fade alpha.
		transform.localPosition = from;
		var transition = SlideTransition.Attach(gameObject, direction, distance, callback);
		transition.IsAutoDestroy = true;
		transition.IsTransitionToCurrent = false;
		transition.IsTransitionAlpha = false;
		transition.StartTransition();
	}
	private void OnFinishSlide(Action callback)
	{
		callback.Invoke();
	}
}
