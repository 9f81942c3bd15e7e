/*
 * Scene controller for the multiplayer departure screen. A static load event caches the scene
 * parameters and downloads models for every character in the user's parties before loading may
 * proceed. OnStart reads those parameters once, builds the ticket with its view model and
 * commands, and hands them to each view. When an edit scene returns, the modal hooks reselect the
 * current party and show a one-time toast after an edit from the bottom panel.
 */
using Daughters;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーン：クエスト出発前（マルチ編成）
/// </summary>
public class QuestDepartureMultiSceneController : BaseSceneController
{
	[SerializeField] DepartureMultiHeaderView headerView;
	[SerializeField] QuestDepartureDifficultyView difficultyView;
	[SerializeField] QuestDeparturePartySelectorView cursorView;
	[SerializeField] OfferCommentView commentView;
	[SerializeField] QuestDeparturePartyStatusView statusView;
	[SerializeField] QuestDepartureFooterView footerView;
	[SerializeField] QuestDepartureParties3DView modelView;
	[SerializeField] UIWidget bottomPopupArea;
	[SerializeField] DepartureBottomEditView bottomEditView;
	[SerializeField] QuestStageBgView bgView;
	
	DepartureTicketCommand ticketCommand;
	System.Action onFinishedModal;
	
	/// <summary>
	/// The key is the class name, so the parameters cached by SceneLoadEvent are found again by
	/// GetSceneParam.
	/// </summary>
	static readonly string SceneParamsCacheKey = 
		typeof(QuestDepartureMultiSceneController).ToString();

	/// <summary>
	/// シーンコントローラの呼び出す前の事前処理
	/// </summary>
	public static void SceneLoadEvent(BaseParams args)
	{
		// A params object of any other type becomes null and is cached as null.
		var param = args as QuestDepartureSceneParams;

		// パラメータはキャッシュに保存
		ApplicationCache.Instance.Set(SceneParamsCacheKey, param);

		// 使用するバンドルアセットのロード
		var sequence = LoadSequence.Create(LifeTimeEnum.Short, 
			CategoryEnum.QuestDeparture);
		// Models for every character across all of the user's parties are queued, not only those
		// of the current party.
		foreach(var party in User.Instance.Parties)
		{
			foreach(var chara in party.characters)
			{
				sequence.AddLoadItem(new CharacterLoadItem(ResourceFormat.Bundle, CharacterModelInfo.GetModelInfo(chara)));
			}
		}
		// IsReadyLoad is set only from this completion callback.
		sequence.OnDownloadCompleted = () => {
			SceneManager.IsReadyLoad = true;
		};

		sequence.ExecDownload();
	}

	/// <summary>
	/// シーン遷移パラメータの生成
	/// </summary>
	public static QuestDepartureSceneParams CreateParams(
		int areaId, int stageId, DifficultyCode difficulty)
	{
		return new QuestDepartureSceneParams(areaId, stageId, difficulty);
	}


	/// <summary>
	/// シーン遷移パラメータの受け渡し
	/// </summary>
	private QuestDepartureSceneParams GetSceneParam()
	{
		// The parameters are consumed, because the cache entry is removed right after it is read.
		var param = ApplicationCache.Instance.Get<QuestDepartureSceneParams>(SceneParamsCacheKey);
		
		// キャッシュのクリア
		ApplicationCache.Instance.Remove(SceneParamsCacheKey);

		return param;
	}

	protected override void OnAwake()
	{
		IsShowHeader = true;
		IsShowFooter = true;
	}

	protected override void OnStart()
	{
		var param = GetSceneParam();
		var parties = User.Instance.Parties;
		var stone = User.Instance.PersonInfo.stone;
		// The comment from prefs, or the localized default, becomes both the ticket's comment and
		// the initial text of the input.
		var offerComment = DepartureTicketService.GetOfferCommentFromPrefs();
		var boostContents = DepartureTicketService.CreateBoostContents();

		var ticket = new QuestDepartureTicket(
			param.AreaId,
			param.StageId,
			param.Difficulty,
			offerComment,
			true,
			boostContents);
		var ticketVM = new DepartureTicketViewModel(ticket);
		this.ticketCommand = new DepartureTicketCommand(ticketVM);

		var editInfo = new DepartureEditInfo();
		var editVM = new EditInfoViewModel(editInfo);
		var editCommand = new EditInfoCommand(editVM, ticketCommand);

		// 編集シーンから戻ってきた時の呼び出し
		// （モーダル終了後に変更完了のトーストを表示する）
		System.Action onEquippedAccessoryParty = () => {
			// The toast is stored rather than shown at once; OnEndFadeModal runs it after the
			// returning modal's fade ends.
			this.onFinishedModal = editCommand.OpenChangedToast;
		};

		this.headerView.Initialize(ticket.AreaId, ticket.StageId, stone, ticketCommand);
		this.difficultyView.Initialize(ticket.Difficulty);
		this.cursorView.Initialize(ticketCommand, ticketVM);
		this.commentView.Initialize(ticketCommand, offerComment);
		this.statusView.Initialize(ticketVM);
		this.footerView.Initialize(ticketCommand, ticket);
		// The same callback is passed for both hooks of the bottom edit view.
		this.bottomEditView.Initialize(bottomPopupArea, editVM, editCommand, onEquippedAccessoryParty, onEquippedAccessoryParty);
		this.bgView.Initialize(ticket.AreaId, ticket.StageId, () => {
			// 背景の準備が完了したら、フェードインシーケンスを開始する
			SceneManager.IsReadyFadeIn = true;
		});
		// Once the models are ready, the ticket switches to the party page currently selected in
		// the user's info.
		this.modelView.Initialize(editVM, editCommand, ticketCommand, ticketVM, parties, cursorView.ModelShowcases, () => {
			ticketCommand.UpdateParty(User.Instance.PersonInfo.CurrentParty.page_id);
		});
	}

	/// <summary>
	/// モーダルを閉じたときの処理
	/// </summary>
	protected override void OnEndFadeModal()
	{
		// 一度だけ呼び出すため、呼び出し後に削除する
		if (onFinishedModal != null)
		{
			// The callback is cleared after it runs, so the toast appears once per edit.
			this.onFinishedModal();
			this.onFinishedModal = null;
		}
	}

	/// <summary>
	/// モーダルから復帰したときの処理
	/// </summary>
	protected override void OnResumeModal()
	{
		var parties = User.Instance.Parties;
		// The page id is read before realignment so the same party can be reselected afterwards;
		// after that, fade-in is allowed.
		var currentPartyNo = ticketCommand.GetCloneParty().page_id;
		modelView.RealignmentModels(parties, () => {
			ticketCommand.UpdateParty(currentPartyNo);
			SceneManager.IsReadyFadeIn = true;
		});

		SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayQuestMap);
	}

	protected override void OnEscape()
	{
		// Escape closes the bottom edit panel if it is open; otherwise it acts as the footer's
		// back button.
		if (this.bottomEditView.IsOpen)
			this.bottomEditView.OnCloseBtn();
		else
			this.footerView.OnBackBtn();
	}
}
