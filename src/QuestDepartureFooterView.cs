/*
 * Footer of the departure screen, holding the departure and back buttons plus the stage's
 * recommended-type panel. Departure goes straight to the quest unless some boost is enabled. In
 * that case a confirmation popup asks first, and the player's stones are checked against the total
 * cost of the boosts.
 */
using Peldaria;
using Jalvezo.Common;
using System.Linq;
using UnityEngine;

/// <summary>
/// クエスト出発前のフッター
/// </summary>
public class QuestDepartureFooterView : MonoBehaviour
{
    [SerializeField] StageRecommendTypeView recommendTypeView;

	private DepartureTicketCommand ticketCommand;
	
	public void Initialize(DepartureTicketCommand ticketCommand, QuestDepartureTicket ticket)
	{
		this.ticketCommand = ticketCommand;
		recommendTypeView.Initialize(ticket.AreaId, ticket.StageId, ticket.Difficulty);
	}

	/// <summary>
	/// 出発ボタン
	/// </summary>
	public void OnDepartureBtn()
	{
		var contents = ticketCommand.GetBoostContents();
		if (contents.Any(c => c.IsEnable))
		{
			CustomStackPopupManager.Instance.Open("Default/Prefabs/UI/Common/QuestBoostConfirmPopup", null).
				GetComponent<QuestBoostConfrimPopupView>()
				.Initialize(contents,
				() => {
					// This sums the cost over all contents. For example, boosts costing 3 and 5
					// with 7 stones give 7 < 8, so the shortage popup opens and the confirm popup
					// stays open.
					if (User.Instance.PersonInfo.stone < contents.Sum(c => c.ConsumeStone))
					{
						OpenStoneNotenoughPopup();
						return;
					}
					// GotoQuestScene runs before the yes sound plays and before the confirm popup
					// closes.
					this.ticketCommand.GotoQuestScene();
					SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlayYes);
					CustomStackPopupManager.Instance.Close();
				},
				() => {
					SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlayNo);
					CustomStackPopupManager.Instance.Close();
				});
			return;
		}
		this.ticketCommand.GotoQuestScene();
    }

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnBackBtn()
	{
		this.ticketCommand.GotoPrevScene();
	}

	/// <summary>
	/// 強化石不足ポップアップ
	/// </summary>
	private void OpenStoneNotenoughPopup()
	{
		var message = Localizer.Translate(DictionaryKeys.QuestPrior.BoostStoneNotenoughMessage);
		CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(message,
			new PopupButton(DictionaryKeys.Common.No,
			() => {
				CustomStackPopupManager.Instance.CloseAll();
			}),
			new PopupButton(DictionaryKeys.Common.Yes,
			() => {
				// Yes opens the stone shop, and whatever state the shop reports, every stacked
				// popup is closed afterwards.
				StoneShopPopupManager.Instance.Open((state) =>
				{
					CustomStackPopupManager.Instance.CloseAll();
				});
			}));
	}

}
