/*
 * Drives the solo quest departure panel. Initialize wires the difficulty view, party selector and
 * status view to the ticket command and view model, and fills the stage title from quest stage
 * master data. Open shows the panel, sets the helper, re-selects the current party's page, slides
 * the helper row in and starts the tutorial. Close slides the row out before hiding the panel. The
 * start button goes straight to the quest scene when no boost is enabled. Otherwise it asks for
 * confirmation and checks stones, which can lead to a stone shortage popup and the stone shop.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using UnityEngine;
using Jalvezo.Common;

public class QuestDepartureSoloPartyView : MonoBehaviour
{
	/// <summary>
	/// Start position for the helper row slide in Open.
	/// </summary>
	private static readonly Vector3 SlideInStartPos = new Vector3(-600f, 0f, 0f);

	[SerializeField]
	private UILabel stageTitle;

	[SerializeField]
	private QuestDepartureDifficultyView difficultyView;

	[SerializeField]
	private QuestDeparturePartySelectorView cursorView;

	[SerializeField]
	private QuestDeparturePartyStatusView statusView;

	[SerializeField]
	private QuestHelperRowView helperView;

	[SerializeField]
	private UIWidget editBottomPopupSize;

	private DepartureTicketCommand ticketCommand;

	/// <summary>
	/// Exposes the selector's showcase widgets, which the 3D view uses to position its models.
	/// </summary>
	public List<UIWidget> ModelShowcases
	{
		get
		{
			return cursorView.ModelShowcases;
		}
	}

	public UIWidget EditBottomPopupSize
	{
		get
		{
			return editBottomPopupSize;
		}
	}

	public void Initialize(DepartureTicketCommand ticketCommand, DepartureTicketViewModel ticketVM, QuestDepartureSceneParams sceneParams)
	{
		this.ticketCommand = ticketCommand;
		difficultyView.Initialize(sceneParams.Difficulty);
		cursorView.Initialize(ticketCommand, ticketVM);
		statusView.Initialize(ticketVM);
		// The using block disposes the master connection right after the title lookup.
		using (QuestStageModelMasterConnection questStageModelMasterConnection = new QuestStageModelMasterConnection())
		{
			stageTitle.text = questStageModelMasterConnection.GetByIds(sceneParams.AreaId, sceneParams.StageId).Name;
		}
	}

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	public void Open(Helper helper, System.Action callback)
	{
		gameObject.SetActive(value: true);
		statusView.SetHelper(helper);
		// Passes the current clone party's page_id back into UpdateParty, re-selecting that page
		// each time the panel opens.
		ticketCommand.UpdateParty(ticketCommand.GetCloneParty().page_id);
		helperView.Initialize(helper);
		helperView.StartTransitonToRight(SlideInStartPos, callback);
		TutorialController.Instance.StartTutorial(TutorialScreenPhase.quest_1_1);
	}

	public void Close(System.Action callback)
	{
		// The panel is hidden and callback runs only after the helper row transition completes.
		helperView.StartTransitonToLeft(Vector3.zero, delegate
		{
			gameObject.SetActive(value: false);
			callback();
		});
	}

	public void OnBoostBtn()
	{
		// The popup receives the current boosts and the user's stone count. Its result is stored
		// in the ticket command before the popup closes.
		CustomStackPopupManager.Instance.Open("Default/Prefabs/UI/Common/BoostContentListPopupView").GetComponent<QuestBoostContentListPopupView>().Initialize(ticketCommand.GetBoostContents(), User.Instance.PersonInfo.stone, isReadonly: false, delegate(List<QuestBoostContent> boostContents)
		{
			ticketCommand.UpdateBoostContents(boostContents);
			CustomStackPopupManager.Instance.Close();
		});
	}

	public void OnQuestStartBtn()
	{
		List<QuestBoostContent> contents = ticketCommand.GetBoostContents();
		// Confirmation is shown only when at least one boost is enabled.
		if (contents.Any((QuestBoostContent c) => c.IsEnable))
		{
			SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayYes);
			CustomStackPopupManager.Instance.Open("Default/Prefabs/UI/Common/QuestBoostConfirmPopup").GetComponent<QuestBoostConfrimPopupView>().Initialize(contents, delegate
			{
				// The cost sums ConsumeStone over every content in the list. For example, costs of
				// 3 and 5 against 7 stones give 8 > 7, which opens the shortage popup.
				if (User.Instance.PersonInfo.stone < contents.Select((QuestBoostContent c) => c.ConsumeStone).Sum())
				{
					OpenStoneNotenoughPopup();
				}
				else
				{
					ticketCommand.GotoQuestScene();
					SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayGoQuest);
					CustomStackPopupManager.Instance.Close();
				}
			}, delegate
			{
				SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayNo);
				CustomStackPopupManager.Instance.Close();
			});
		}
		else
		{
			SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayGoQuest);
			ticketCommand.GotoQuestScene();
		}
	}

	private void OpenStoneNotenoughPopup()
	{
		string content = Localizer.Translate(DictionaryKeys.QuestPrior.BoostStoneNotenoughMessage);
		// "No" closes all stacked popups. "Yes" opens the stone shop, whose close callback closes
		// all stacked popups.
		CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(content, new PopupButton(DictionaryKeys.Common.No, delegate
		{
			CustomStackPopupManager.Instance.CloseAll();
		}), new PopupButton(DictionaryKeys.Common.Yes, delegate
		{
			StoneShopPopupManager.Instance.Open(delegate
			{
				CustomStackPopupManager.Instance.CloseAll();
			});
		}));
	}
}
