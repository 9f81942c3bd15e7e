/*
 * Drives the bottom sheet shown when a quest stage is chosen. It stores the stage's area, stage
 * and difficulty, fills the mission, ranking and play-mode controls, and routes the solo, recruit
 * and join buttons to the matching departure or lobby scene. Initialize must run before any Open,
 * because it reads the stamina recovery cost, builds both stamina messages and registers the
 * content, sounds and mask reset with the popup helper. Either Open overload overwrites the shared
 * stage fields that every button handler reads. Solo and recruit check current stamina and offer a
 * paid recovery when it is zero or less.
 */
using System.Linq;
using Peldaria;
using UnityEngine;

namespace Jalvezo.Common
{
	public class QuestStageBottomPopupView : MonoBehaviour
	{
		public bool IsOpen { get; private set; }

		[SerializeField]
		private BottomViewPopup popupper;

		[SerializeField]
		private float offsetY;

		[SerializeField]
		private GameObject bottomView;

		[SerializeField]
		private GameObject specialMask;

		[SerializeField]
		private GameObject normalMask;


		//コントローラー
		[SerializeField]
		private QuestMissionIconView missionIcon;

		//コントローラー
		[SerializeField]
		private MissionLabelController missionLabel;

		[SerializeField]
		private ButtonAction soloBtn;

		[SerializeField]
		private UILabel mulitiOnlyLabel;

		[SerializeField]
		private ButtonAction multiRecruitBtn;

		[SerializeField]
		private ButtonAction multiOfferBtn;

		[SerializeField]
		private UILabel singleOnlyLabel1;

		[SerializeField]
		private UILabel singleOnlyLabel2;

		[SerializeField]
		private GameObject unreadIcon;

		//コントローラー
		[SerializeField]
		private QuestRankingView rankingView;

		/// <summary>
		/// Stamina recovery price in stones, read once in Initialize. It is inserted into both
		/// stamina messages and passed to the stone-use confirmation.
		/// </summary>
		private int consumeStoneCount;

		//Sceneに渡す情報
		private int areaId;
		private int stageId;
		private DifficultyCode difficulty;
		private string nextSceneTitle;
		/// <summary>
		/// Set only by the special-stage Open. When it is non-null, solo play first asks for
		/// confirmation, naming the ticket and the amount used.
		/// </summary>
		private ItemMaster ticketMaster;
		private int ticketUseAmount;

		private string staminaNotEnoughMessage;
		private string staminaRecoveryMessage;
		private System.Action onCloseEvent;

		public void Initialize(System.Action onCloseEvent = null)
		{
			consumeStoneCount = ConstantManager.GetValue(ConstantMasterKeys.StaminaRegenerationCost);
			staminaNotEnoughMessage = Localizer.Translate(DictionaryKeys.QuestPrior.StaminNotEnough, consumeStoneCount);
			staminaRecoveryMessage = Localizer.Translate(DictionaryKeys.QuestPrior.StaminaRecovery, consumeStoneCount);
			// Both masks start hidden. The close callback given to the popup hides them again, so
			// whichever mask Open switched on is cleared on every close.
			specialMask.SetActive(false);
			normalMask.SetActive(false);
			popupper.SetContent(bottomView, offsetY, null, () =>
			{
				specialMask.SetActive(false);
				normalMask.SetActive(false);
			});

			popupper.OpenSoundEvent = SoundEvents.Se.Common.PlayYes;
			popupper.CloseSoundEvent = SoundEvents.Se.Common.PlayNo;

			this.onCloseEvent = onCloseEvent;
		}

		public void Open(QuestStageMaster stage, System.Collections.Generic.List<QuestMission> missionStatusList, DifficultyCode difficulty)
		{
			normalMask.SetActive(true);
			areaId = stage.area_id;
			stageId = stage.id;
			this.difficulty = difficulty;
			nextSceneTitle = stage.Name;
			// Normal stages clear the ticket fields, so a ticket kept from an earlier special
			// stage does not bring up the ticket confirmation.
			ticketMaster = null;
			ticketUseAmount = 0;

			InitView(stage.mission_comp_incentive.Content, missionStatusList, stage.IsMultiOnly, stage.IsSingleOnly);

			rankingView.Initialize(stage.area_id, stage.id, difficulty, stage.IsMultiOnly);

			popupper.Open();
			IsOpen = true;
		}

		public void Open(SpecialQuestStage stage, ItemMaster ticketMaster = null, int ticketUseAmount = 0)
		{
			specialMask.SetActive(true);
			areaId = stage.master.special_area_id;
			stageId = stage.master.id;
			// Scene parameters for special stages always carry the special difficulty, while the
			// ranking below is initialized with the master's own DifficultyCode.
			difficulty = DifficultyCode.special;
			nextSceneTitle = stage.master.SubTitle;
			this.ticketMaster = ticketMaster;
			this.ticketUseAmount = ticketUseAmount;

			var stageMaster = stage.master;
			InitView(stageMaster.mission_comp_incentive.Content, stage.mission_status_list, stageMaster.IsMultiOnlty, stageMaster.IsSingleOnly);

			rankingView.Initialize(stage.master.special_area_id, stage.master.id, stage.master.DifficultyCode, stage.master.IsMultiOnlty);

			popupper.Open();
			IsOpen = true;
		}

		public void OnSoloBtn()
		{

			// Any stamina above zero lets play start; no stage cost is compared here.
			if (User.Instance.PersonInfo.stamina.CurrentStamina > 0)
			{
				if (ticketMaster != null)
				{
					var ticketIgnoreTxrt = Localizer.Translate(DictionaryKeys.QuestPrior.TicketQuestStageConfrim, ticketMaster.Name, ticketUseAmount);
					CustomStackPopupManager.Instance.OpenCommonPopup()
						.Initialize(ticketIgnoreTxrt,
						new PopupButton(DictionaryKeys.Common.No, () =>
						{
							CustomStackPopupManager.Instance.Close();
						}),
						new PopupButton(DictionaryKeys.Common.Yes, () =>
						{
							// シングルプレイの開始
							QuestDepartureSceneParams param = QuestDepartureSoloSceneController.CreateParams(areaId, stageId, difficulty);
							SceneManager.GotoSceneWithMenuSetAsync(SceneName.QuestDepartureSolo, param);
							CustomStackPopupManager.Instance.Close();
						}));
				}
				else
				{
					// シングルプレイの開始
					QuestDepartureSceneParams param = QuestDepartureSoloSceneController.CreateParams(areaId, stageId, difficulty);
					SceneManager.GotoSceneWithMenuSetAsync(SceneName.QuestDepartureSolo, param);
				}

			}
			else
			{
				//スタミナが足りないことをダイアログを使い通知、回復処理を呼ぶ
				OpenStaminaLackPopup();
			}
		}

		public void OnRecruitBtn()
		{
			// The stamina check and scene change sit inside the callback handed to the tutorial
			// controller rather than running directly.
			TutorialController.Instance.StartTutorial(TutorialType.multi_recruitment, () =>
			{
				if (User.Instance.PersonInfo.stamina.CurrentStamina > 0)
				{
					QuestDepartureSceneParams param = QuestDepartureMultiSceneController.CreateParams(areaId, stageId, difficulty);
					SceneManager.GotoSceneWithMenuSetAsync(SceneName.QuestDepartureMulti, param);
				}
				else
				{
					OpenStaminaLackPopup();
				}
			});
		}

		public void OnPartakeBtn()
		{
			// Joining checks no stamina. It builds a room filter from the stored area, stage and
			// difficulty and opens the multiplayer lobby with it.
			TutorialController.Instance.StartTutorial(TutorialType.multi_participation, () =>
			{
				var filter = new PhotonRoomFilterProperty()
				{
					AreaId = areaId,
					StageId = stageId,
					Difficulty = difficulty
				};
				QuestMultiLobbySceneController.SceneParameter param = QuestMultiLobbySceneController.CreateParams(filter);
				SceneManager.GotoSceneWithMenuSetAsync(SceneName.QuestMultiLobby, param);
			});
		}

		public void OnSenarioBtn()
		{
			Debug.Log("on secnario btn");
		}

		public void OnCloseBtn()
		{
			// The caller's close hook runs before the popup itself closes.
			if (onCloseEvent != null) onCloseEvent();
			Close();
		}

		private void InitView(IncentiveContent missionCompIncentive, System.Collections.Generic.List<QuestMission> missions, bool isMultiOnly, bool isSingleOnly)
		{
			missionIcon.Initialize(missionCompIncentive, missions);
			missionLabel.Init(missions);

			// Multi-only stages disable solo and show the multi-only note. Single-only stages
			// disable both multiplayer buttons and show the two single-only labels. Each label
			// gets its text even while hidden.
			this.soloBtn.Enabled = !isMultiOnly;

			this.mulitiOnlyLabel.gameObject.SetActive(isMultiOnly);
			this.mulitiOnlyLabel.text = Localizer.Translate(DictionaryKeys.QuestPrior.MutiOnlyMessage);

			this.multiRecruitBtn.Enabled = !isSingleOnly;
			this.multiOfferBtn.Enabled = !isSingleOnly;

			this.singleOnlyLabel1.gameObject.SetActive(isSingleOnly);
			this.singleOnlyLabel1.text = Localizer.Translate(DictionaryKeys.QuestPrior.SingleOnlyMessage);

			this.singleOnlyLabel2.gameObject.SetActive(isSingleOnly);
			this.singleOnlyLabel2.text = Localizer.Translate(DictionaryKeys.QuestPrior.SingleOnlyMessage);

			//未読か、既読か確認、通読フラグが立っているかいなか
			var seenScenarioIds = User.Instance.SeenScenarioIds;

			// Reads the areaId and stageId fields, which both Open overloads assign before calling
			// InitView. Only the first scenario returned is checked against the seen list, and
			// when none is returned the unread marker is hidden.
			using (var conn = new ScenarioMasterConnection())
			{
				var results = conn.GetById(areaId, stageId);
				var count = results.Count();
				if (count == 0)
				{
					this.unreadIcon.SetActive(false);
					return;
				}
				var scenarioId = results.FirstOrDefault().id;

				var isRead = seenScenarioIds.Contains(scenarioId);
				this.unreadIcon.SetActive(!isRead);
			}
		}

		private void Close()
		{
			this.popupper.Close();
			IsOpen = false;
		}

		private void OpenStaminaLackPopup()
		{
			// Confirming sends the recovery request and closes the confirmation at once, without
			// waiting for the reply. Cancel has no action.
			StoneUseConfirmPopupController.Open(staminaNotEnoughMessage, consumeStoneCount, () => { RequestRecoveryStamina(); StoneUseConfirmPopupController.Close(); }, null);
		}

		private void RequestRecoveryStamina()
		{
			// On success, the returned person replaces the cached user info, the header is
			// refreshed, and a sound and a confirmation popup follow. The STAMINA_IS_MAX error
			// shows a translated notice instead.
			ApiRequest.Call<PersonRecoveryStaminaResponse>(null, (recoveryResponse) =>
			{
				var response = new PersonRecoveryStaminaResponse(recoveryResponse);

				User.Instance.PersonInfo = response.person;
				SceneManager.UpdateHeader();
				SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayPopLuckup);

				CommonPopup.Instance.Open(staminaRecoveryMessage, new PopupButton(Localizer.Translate(DictionaryKeys.Common.Ok), () => { CommonPopup.Instance.Close(); }), null, null);
			}, new System.Collections.Generic.Dictionary<ErrorCode, System.Action>()
			{
				{ErrorCode.STAMINA_IS_MAX ,() => {
					var keyStr = Localizer.Translate(DictionaryKeys.HeaderFooter.ErrorRecoverStaminaNumStamina);
						CommonPopup.Instance.Open(keyStr);
				}}
			});
		}
	}
}
