/*
 * Builds one row of the special-area list from a PersonSpecialQuestArea and the player's ticket
 * count. It forwards touches to the view manager, the area's webview or the slide helper.
 * Initialize first resets the row to its enabled look, then InitView fills the labels and checks
 * the play limit, tickets, area cap and end of period. Each failing check calls Disable, which
 * grays the labels and shows one message, so the last failing check decides which message is
 * visible. The period check runs as a coroutine once per second, so a time-out can arrive later.
 */
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class SpecialQuestAreaRowView : MonoBehaviour
{
	#region Constant

	private const string PrefabPath = "Default/Prefabs/UI/SpecialQuestMap/SpecialAreaRowView";

	/// <summary>
	/// Reasons a row can be disabled; Disable shows only the message container that matches the
	/// given value.
	/// </summary>
	private enum DisableType
	{
		PlayLimit, TimeOut, AreaCap, TicketNone,
	}

	/// <summary>
	/// Tint for the clear and new labels while the row is disabled; Enable sets them back to white.
	/// </summary>
	private static readonly Color GrayoutColor = new Color(0.454F, 0.454F, 0.454F);

	#endregion

	#region Field

	/** クエスト名のラベル */
	[SerializeField]
    private UILabel questTitle;

	/** 達成率倍率のラベル */
	[SerializeField]
	private UILabel campaignRateLabel;

    /** クリアを示すラベル */
    [SerializeField]
    private UISprite clearLabel;

    /** 新規追加だよと示すラベル */
    [SerializeField]
    private UISprite newLabel;

	/** クエストの説明文のラベル */
	[SerializeField]
	private UILabel description;

	[SerializeField]
	private GameObject multiOnlyIcon;

	/** クエスト(エリア)のバナー */
	[SerializeField]
    private UITexture banner;

	[SerializeField]
	private GameObject ticketContainer;

	[SerializeField]
	private ItemThumbnailBase ticketIcon;

	[SerializeField]
	private UILabel ticketCountLabel;

	[SerializeField]
	private GameObject challengeCountContainer;

	/** クエスト(エリア)に挑戦できる回数/最大数 */
	[SerializeField]
	private UILabel currentChallengeCount;
	[SerializeField]
	private UILabel maxChallengeCount;

	/** クエストが遊べる期間(残り時間)を描画するラベル */
	[SerializeField]
	private UIWidget remainTimeContainer;
	[SerializeField]
	private UILabel remainingTime;

	[SerializeField]
	private GameObject disableContainer;

	[SerializeField]
	private GameObject timeOutMessageContainer;

	[SerializeField]
	private GameObject playLimitMessageContainer;

	[SerializeField]
	private GameObject areaCapContainer;

	[SerializeField]
	private GameObject ticketNoneMessageContainer;
	[SerializeField]
	private UILabel ticketNoneMessageLabel;

	[SerializeField]
	private UILabel areaCapIdLabel;
	[SerializeField]
	private UILabel areaCapMessage;

	private PersonSpecialQuestArea spArea;
	private int ticketCount;
	private SpecialQuestMapViewManager viewManager;
	private SlideRowManager slideManager;
	#endregion

	#region PublicMethod

	public static SpecialQuestAreaRowView Spawn()
	{
		return Unity.LoadPrefab(PrefabPath).GetComponent<SpecialQuestAreaRowView>();
	}

	/// <summary>
	/// maxClearedAreaId is compared with the area's area_id_cap. slideDelaySec becomes this row's
	/// start delay for every slide.
	/// </summary>
	public void Initialize(PersonSpecialQuestArea spArea, int ticketCount, SpecialQuestMapViewManager viewManager, int maxClearedAreaId, float slideDelaySec)
	{
		this.spArea = spArea;
		this.ticketCount = ticketCount;
		this.viewManager = viewManager;

		slideManager = new SlideRowManager(gameObject, slideDelaySec);
		// Enable runs before InitView, so the row starts from the enabled look and any Disable
		// applied inside InitView stays in effect.
		Enable();
		InitView(spArea, ticketCount, maxClearedAreaId);
	}

	public QuestMapTextureLoadItem GetLoadBannerItem()
	{
		return new QuestMapTextureLoadItem(ResourceFormat.Bundle, spArea.master.image, (texture) =>
		{
			banner.mainTexture = texture;
		});
	}

    /// <summary>
    /// タッチ時のイベント
    /// </summary>
    public void OnTouchup()
    {
		viewManager.SwitchStageView(spArea, ticketCount, banner.mainTexture);
    }

	public void OnTouchupDescriptionBtn()
	{
		WebViewManager.Instance.Open(spArea.master.webview_id);
	}

	public void SlideFrom(SlideTransition.TransitionDirection direction, Action callback = null)
	{
		slideManager.SlideFrom(direction, callback);
	}

	public void SlideTo(SlideTransition.TransitionDirection direction, Action callback = null)
	{
		slideManager.SlideTo(direction, callback);
	}

	/// <summary>
	/// Each call starts a new countdown coroutine unless the span is unlimited. InitView calls it,
	/// and so does the area list every time it opens.
	/// </summary>
	public void UpdatePeriodView()
	{
		if(spArea.IsUnlimitedSpan)
		{
			InvisiblePeriodView();
			return;
		}

		StartCoroutine(CreatePeriodRoutine(spArea.span_end_at));
	}

	#endregion

	#region PrivateMethod

	private void InitView(PersonSpecialQuestArea spArea, int ticketCount, int maxClearedAreaId)
	{
		questTitle.text = spArea.master.Name;
        description.text = spArea.master.Description;
		UpdateCampaignRate(spArea.active_campaign);
		SwitchStateLabel(spArea.ChallengeState);
		UpdatePlayCountView();
		UpdateTicketCountView(spArea.master, ticketCount);

		maxChallengeCount.text = spArea.master.play_limit.ToString();

		// True when every stage is multi-only. With no stages, All returns true, so the icon also
		// shows.
		var isExistNoMulti = spArea.stages.All(stage => stage.master.IsMultiOnlty);
		multiOnlyIcon.SetActive(isExistNoMulti);

		// Example: with maxClearedAreaId 3 and area_id_cap 5, 3 < 5, so the row is disabled with
		// the AreaCap message. A cap of 3 or lower leaves the row enabled.
		if(maxClearedAreaId < spArea.master.area_id_cap)
		{
			Disable(DisableType.AreaCap);
		}

		// This check runs last, so a later time-out replaces any disable message set above.
		UpdatePeriodView();
	}

	private void SwitchStateLabel(ChallengeState state)
	{
		//「新着」と「クリア済み」ラベルをオンオフ
		newLabel.gameObject.SetActive(state == ChallengeState.not_challenged);
		// Any other state hides both labels.
		clearLabel.gameObject.SetActive(state == ChallengeState.cleared);
	}

	private void UpdateTicketCountView(SpecialAreaMaster areaMaster, int ticketCount)
	{
		// Areas that need no ticket hide the whole ticket container instead.
		if(areaMaster.IsNecessaryTicket)
		{
			ticketIcon.LoadAtlas(areaMaster.TicketItemMaster.thumbnail);
			ticketIcon.SetSprite(ItemThumbnailController.ThumbnailSpriteName + areaMaster.TicketMasterId);

			ticketCountLabel.text = ticketCount.ToString();

			// Only a count of exactly 0 disables the row. The list passes 0 when the player holds
			// no matching ticket item.
			if(ticketCount == 0)
			{
				Disable(DisableType.TicketNone);
			}

			return;
		}

		ticketContainer.SetActive(false);
	}

	private void UpdatePlayCountView()
	{
		var maxLimit = spArea.master.play_limit;

		// A play_limit of 0 hides the count and skips the play-limit disable.
		if(maxLimit == 0)
		{
			challengeCountContainer.SetActive(false);
			return;
		}

		currentChallengeCount.text = spArea.play_count.ToString();

		// Example: play_count 3 with play_limit 3 disables the row with the PlayLimit message,
		// while 2 of 3 leaves it playable.
		if(spArea.play_count >= spArea.master.play_limit)
		{
			Disable(DisableType.PlayLimit);
		}
	}

	//期間表示傾「無期限」の場合に画像等を見えなくする
	private void InvisiblePeriodView()
	{
		remainTimeContainer.gameObject.SetActive(false);
		remainTimeContainer.leftAnchor.absolute = 0;
	}

	//キャンペーンレートの下地を作る
	private void UpdateCampaignRate(SpecialCampaignMaster master)
	{
		// Without an active campaign the rate label is hidden.
		if(master == null)
		{
            campaignRateLabel.gameObject.SetActive(false);
			return;
		}

		var rateMessage = string.Empty;
		// Campaign types other than Coin and Exp leave the label text empty.
		switch(master.CampaignType)
		{
			case SpecialCampaignMaster.RateType.Coin:
				rateMessage = Localizer.Translate(DictionaryKeys.QuestPrior.GainCoin, master.Rate);
				break;
			case SpecialCampaignMaster.RateType.Exp:
				rateMessage = Localizer.Translate(DictionaryKeys.QuestPrior.GainExp, master.Rate);
				break;
		}

		campaignRateLabel.text = rateMessage;
	}

	private void Enable()
	{
		disableContainer.SetActive(false);
		clearLabel.color = Color.white;
		newLabel.color = Color.white;
	}

	private void Disable(DisableType type)
	{
		// Exactly one of the four message containers ends up active, the one matching type, so a
		// later call replaces the previous message.
		timeOutMessageContainer.SetActive(type == DisableType.TimeOut);
		playLimitMessageContainer.SetActive(type == DisableType.PlayLimit);
		areaCapContainer.SetActive(type == DisableType.AreaCap);
		ticketNoneMessageContainer.SetActive(type == DisableType.TicketNone);

		disableContainer.SetActive(true);
		clearLabel.color = GrayoutColor;
		newLabel.color = GrayoutColor;

		// Only AreaCap and TicketNone fill in message text. AreaCap looks up the capped area's
		// name by its id.
		if(type == DisableType.AreaCap)
		{
			var areaId = spArea.master.area_id_cap;
			string areaName;
			using (var connection = new QuestAreaMasterConnection()) {
				areaName = connection.GetByAreaId(areaId).Name;
			}

			areaCapIdLabel.text = Localizer.Translate(DictionaryKeys.QuestPrior.AreaNo, areaId);
			areaCapMessage.text = Localizer.Translate(DictionaryKeys.QuestPrior.AreaLock, areaName);

		}
		else if(type == DisableType.TicketNone)
		{
			ticketNoneMessageLabel.text = Localizer.Translate(DictionaryKeys.QuestPrior.TicketNotEnough, spArea.master.TicketItemMaster.Name);
		}
	}

	/// <summary>
	/// unixTime is the end of the span. The label is refreshed once per second until DateUtil.Now
	/// passes that time, then written once more, and the row is disabled as timed out.
	/// </summary>
	private IEnumerator CreatePeriodRoutine(long unixTime)
	{
		while(DateUtil.Now <= unixTime)
		{
			remainingTime.text = DateUtil.ToRemainingTimeFormat(unixTime);
			yield return new WaitForSeconds(1.0F);
		}

		remainingTime.text = DateUtil.ToRemainingTimeFormat(unixTime);

		Disable(DisableType.TimeOut);
	}

	#endregion
}
