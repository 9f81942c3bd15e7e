/*
 * Switches the departure screen between helper selection and party selection by watching the
 * selected helper in the ticket view model. Choosing a helper closes the helper list and then
 * opens the party view. Clearing the helper reverses that order. The recommend view is rescaled
 * and the 3D model view is toggled between the close and the open.
 */
using UnityEngine;
using Jalvezo.Common;
using Jackpot;

// 出撃画面View制御クラス
public class QuestDepartureViewManager
{
	private static readonly Vector3 HelperModeRecommendScale = new Vector3(0.9f, 0.9f, 0.9f);
	private static readonly Vector3 PartyModeRecommendScale = Vector3.one;

	private QuestDepartureHelperListView helpersView;
	private QuestDepartureSoloPartyView partiesView;
	private QuestDepartureParties3DView modelView;
	private StageRecommendTypeView recommendView;
	private GameObject mask;

	public QuestDepartureViewManager(
		QuestDepartureHelperListView helpersView,
		QuestDepartureSoloPartyView partiesView,
		QuestDepartureParties3DView modelView,
		StageRecommendTypeView recommendView,
		GameObject mask,
		DepartureTicketViewModel ticketVM)
	{
		this.helpersView = helpersView;
		this.partiesView = partiesView;
		this.modelView = modelView;
		this.recommendView = recommendView;
		this.mask = mask;

		// 初期はヘルパー選択画面を表示しておく
		partiesView.SetActive(false);
		modelView.SetActive(false);
		mask.gameObject.SetActive(false);
		recommendView.transform.localScale = HelperModeRecommendScale;

		ticketVM.BindHelper(OnChangedSelectHelper);
	}

	// ヘルパー選択がnullからnull以外、null以外からnullに切り替わるときを監視
	private void OnChangedSelectHelper(object sender, PropertyChangedEventArgs<Helper> e)
	{
		// The sender must be a BindableObject<Helper>. The event's new value goes to the party
		// view, and its old value goes back to the helper list.
		var helper = (sender as BindableObject<Helper>).Value;

		if (helper != null) {
			SwitchPartySelectMode(e.NewValue);

		} else {
			SwitchHelperSelectMode(e.OldValue);
		}
	}

	// ヘルパー選択からパーティー選択モードへ
	private void SwitchPartySelectMode(Helper helper)
	{
		// The mask goes up before the close and comes down only when the open finishes, so it
		// covers the whole switch.
		mask.SetActive(true);
		// Closeが終わったらOpenする
		helpersView.Close(helper, () => {
			recommendView.transform.localScale = PartyModeRecommendScale;
			modelView.SetActive(true);

			partiesView.Open(helper, () => {
				mask.SetActive(false);
			});
		});
	}

	// パーティー選択からヘルパー選択モードへ
	private void SwitchHelperSelectMode(Helper helper)
	{
		mask.SetActive(true);
		partiesView.Close(() => {
			recommendView.transform.localScale = HelperModeRecommendScale;
			modelView.SetActive(false);
			helpersView.Open(helper, () => {
				mask.SetActive(false);
			});
		});
	}
}
