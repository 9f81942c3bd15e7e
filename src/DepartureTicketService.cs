/*
 * Static entry points for the departure screen's ticket: building boost contents from master data,
 * reading the saved offer comment, and leaving the screen. GotoQuest dispatches a usable ticket in
 * one of two ways. A solo ticket goes straight to the quest scene with its parameters. A multi
 * ticket first goes through the offer API, a Photon connect and room creation, and only then does
 * the room scene open. The offer comment is shared with OfferCommentView through the same
 * PlayerPrefs key.
 */
using System.Collections.Generic;
using Peldaria;
using Jackpot;
using Jalvezo.Common;

/// <summary>
/// 出発チケットに紐づく処理
/// </summary>
public static class DepartureTicketService
{
	/// <summary>
	/// マスターから付与特性コンテンツ一覧の生成
	/// </summary>
	public static List<QuestBoostContent> CreateBoostContents()
	{
		List<QuestBoostContent> result;
		// The master connection is disposed by the using block once its dictionary has been turned
		// into contents, so result is filled inside the block and returned after it.
		using (var conn = new QuestBoostMasterConnection())
		{
			var mastersDict = conn.GetMastersDict();
			result = QuestBoostContent.CreateContents(mastersDict);
		}
		return result;
	}

	/// <summary>
	/// キャッシュ保存確認文面取得
	/// </summary>
	public static string GetOfferCommentFromPrefs()
	{
		// With a null default an unset key reads as null, which the check below treats like an
		// empty string. A whitespace-only value is kept here and is later rejected by CreateRoom's
		// Trim check.
		string offerComment = PlayerPrefsUtil.GetString(PrefKey.OFFER_COMMENT, null);

		// 未登録はデフォルト確認文面を設定
		if (string.IsNullOrEmpty(offerComment))
			offerComment = Localizer.Translate(DictionaryKeys.QuestPrior.DefualtOfferComment);

		return offerComment;
	}

	/// <summary>
	/// クエストへの遷移
	/// </summary>
	public static void GotoQuest(QuestDepartureTicket ticket)
	{
		// For an unusable ticket the call does nothing and shows no message.
		if (!ticket.CanUse())
			return;

		if (ticket.IsMulti)
			CreateRoom(ticket);
		else
			GotoSoloQuest(ticket);
	}

	/// <summary>
	/// 前の画面に戻る
	/// </summary>
	public static void GotoPrevScene(QuestDepartureTicket ticket)
	{
		if (ticket.IsSpecial)
			SceneManager.GotoSceneAsync(SceneName.SpecialQuestMap, null, false);
		else
			SceneManager.GotoSceneAsync(SceneName.QuestMap, null, false);
	}

	private static void GotoSoloQuest(QuestDepartureTicket ticket)
	{
		// Helpers of type Adventurer or Supporter make the solo run a trial. Every other relation type
		// passes false.
		var isTrial = ticket.Helper.Type == Helper.RelationType.Adventurer || ticket.Helper.Type == Helper.RelationType.Supporter;
		// ticket.Helper is dereferenced here, so a solo departure needs a helper set. The boost
		// level is built from the ticket's current boost contents.
		var param = QuestSceneCtrl.CreateParams(ticket.AreaId, ticket.StageId, ticket.Difficulty, ticket.Party, ticket.Helper.Id, ticket.Helper.Leader, isTrial, new QuestBoostLevel(ticket.BoostContents));
		SceneManager.GotoQuest(param);
	}

	private static void GotoMultiQuestRoom(int partyPageId, string offerUrl)
	{
		var param = QuestMultiRoomSceneController.CreateHostParams(partyPageId, offerUrl);
		SceneManager.GotoSceneAsync(SceneName.QuestMultiRoom, param, false);
	}

	private static void CreateRoom(QuestDepartureTicket ticket)
	{
		// A comment made only of whitespace counts as empty: a toast with no action is shown and
		// no offer request is sent.
		if (ticket.OfferComment.Trim().Length == 0)
		{
			System.Action onClickYes = null;
			Toast.Open(Localizer.Translate(DictionaryKeys.MultiRoom.CommentEmpty), onClickYes);
			return;
		}

		var sendData = new Dictionary<string, object>()
		{
			{ "area_id", ticket.AreaId },
			{ "stage_id", ticket.StageId },
			{ "difficulty", ticket.Difficulty },
			{ "message", ticket.OfferComment },
		};
		// Only NG_WORD gets a handler here, which opens a toast popup; other error codes are left
		// to ApiRequest.
		var errorActionList = new Dictionary<ErrorCode, System.Action>()
		{
			{ ErrorCode.NG_WORD, () => NgWordErrorNotice.Open(NgWordErrorNotice.PopupType.Toast, null)},
		};
		ApiRequest.Call<MultiQuestOfferResponse>(sendData, (res) =>
		{
			var offerResponse = new MultiQuestOfferResponse(res);
			var owner = User.Instance.PersonInfo;
			var titleChara = ticket.Party.leader;
			// The room parameter needs the stage code from the offer response, so it can only be
			// built inside this callback.
			var roomParam = ticket.CreateRoomParameter(offerResponse.stage.code);
			// The chain runs connect, then room creation, then the move to the room scene with the
			// party page id and invitation URL. Either failure shows a toast whose button
			// force-loads the quest map.
			PhotonService.Instance.Connect(onSuccessed: () =>
			{
				PhotonService.Instance.CreateRoom(owner, titleChara, offerResponse.enemy_group_list,
				roomParam, onSuccessed: () =>
			{
				GotoMultiQuestRoom(ticket.Party.page_id, offerResponse.InvitationUrl);
			}, onFailed: OnFailedCreateRoom);
			}, onFailed: OnFailedConnect);

			// The comment is saved and flushed once the offer request succeeds, whichever Photon
			// callback later fires.
			SaveOfferComment(ticket.OfferComment);

		}, errorActionList);

	}

	private static void OnFailedConnect(DisconnectCause cause)
	{
		System.Action onClickYes = () =>
			SceneManager.ForceLoadWithMenuSet(SceneName.QuestMap);
		// The disconnect cause is passed into the localized message as its integer value.
		var message = Localizer.Translate(DictionaryKeys.MultiRoom.ConnectError, (int)cause);
		Toast.Open(message, onClickYes);
	}

	private static void OnFailedCreateRoom(int errorCode)
	{
		System.Action onClickYes = () =>
			SceneManager.ForceLoadWithMenuSet(SceneName.QuestMap);
		var message = Localizer.Translate(DictionaryKeys.MultiRoom.CreateError, errorCode);
		Toast.Open(message, onClickYes);
	}

	/// <summary>
	/// キャッシュに保存
	/// </summary>
	private static void SaveOfferComment(string comment)
	{
		PlayerPrefsUtil.SetString(PrefKey.OFFER_COMMENT, comment);
		PlayerPrefsUtil.Save();
	}
}
