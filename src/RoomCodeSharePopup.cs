/*
 * Popup for recruiting players into a multiplayer room through world chat, other chats, LINE or
 * Facebook. Open loads the prefab through the stack popup manager and passes the room data to
 * Initialize. Initialize shows the cooldown warning and either enables the world chat button or
 * starts a coroutine that keeps it locked until the command's next sendable time. Both chat
 * buttons connect to chat first when needed, then reach OpenTextBox, which opens an editable
 * default message. Sending it calls ShareChat on the room command and then shows a confirmation
 * whose OK button closes every stacked popup.
 */
using System;
using UnityEngine;
using System.Collections;
using Jalvezo.Common;
using Peldaria;
using Jackpot.Social.Invitation;
using DictMultiRoom = Jalvezo.Common.DictionaryKeys.MultiRoom;
using DictQuestPrior = Jalvezo.Common.DictionaryKeys.QuestPrior;
using User = Jalvezo.Common.User;

public class RoomCodeSharePopup : MonoBehaviour
{
	private const string PrefabPath = "Default/Prefabs/UI/QuestMultiRoom/RoomCodeSharePopup";

	[SerializeField]
	private UILabel worldChatWarningMessage;
	[SerializeField]
	private UILabel worldChatUnsendMessage;
	[SerializeField]
	private ButtonAction worldChatBtn;

    private int     roomCode;
    private string  roomTitle;          // ルーム名
    private DifficultyCode difficulty;  // 難易度
    private string  offerUrl;           // 募集のユニバーサルリンク
    private bool    isBoost;            // 覚醒フラグ
    private MultiRoomCommand roomCommand;

    public static void Open(int roomCode, string roomTitle, DifficultyCode difficulty, string offerUrl, bool isBoost, MultiRoomCommand roomCommand) 
	{
        // The room data reaches the popup through the popup manager's creation callback, which
        // runs once the prefab instance exists.
        CustomStackPopupManager.Instance.Open(PrefabPath, 
			(GameObject go) => { go.GetComponent<RoomCodeSharePopup>().Initialize(roomCode, roomTitle, difficulty, offerUrl, isBoost, roomCommand); }, 
			null, null);
    }

    /// <summary>
    /// ワールドチャットで募集ボタン ボタン処理
    /// </summary>
	public void OnWorldChatBtn()
	{
        // When chat is not connected, the channel lookup and text box are deferred into the
        // Connect completion callback.
        if (ChatManager.Instance.IsConnected)
        {
            var chId = ChatManager.Instance.GetWorldChatChannel().Id;
            OpenTextBox(chId);
        }
        else
        {
            ChatManager.Instance.Connect(() => {
                var chId = ChatManager.Instance.GetWorldChatChannel().Id;
                OpenTextBox(chId);
            });
        }
	}

    /// <summary>
    /// ワールド以外のチャットで募集ボタン ボタン処理
    /// </summary>
    public void OnDirectChatBtn()
    {
        var meId = User.Instance.PersonId;
		
		// The list popup is wrapped in one action so the connected and not-yet-connected paths
		// open it the same way. Picking an entry calls OpenTextBox, so it leads to the same
		// message box as world chat.
		var openChatShareListView = new Action(() =>
		{
			CustomStackPopupManager.Instance.Open("Default/Prefabs/UI/QuestMultiRoom/ChatUserShareListPopup", 
				(GameObject go) => {
					go.GetComponent<ChatUserShareListView>().Initialize(meId, OpenTextBox, () => { CustomStackPopupManager.Instance.Close(); });
				}, null, null);
		});
		
		// 上記で定義した表示用関数を環境に応じて実行する
        if (ChatManager.Instance.IsConnected)
        {
			openChatShareListView();
        }
        else
        {
            ChatManager.Instance.Connect(() => {
				openChatShareListView();
            });
        }
    }

    /// <summary>
    /// LINEで募集ボタン ボタン処理
    /// </summary>
    public void OnLineBtn()
    {
        // The LINE message carries both the room code and the offer URL, while Facebook receives
        // only the URL.
        var message = Localizer.Translate(DictMultiRoom.SnsComment, roomCode, offerUrl);
        SocialInvitation.ShareViaLine(message);
    }

    /// <summary>
    /// Facebookで募集ボタン ボタン処理
    /// </summary>
    public void OnFacebookBtn()
    {
        SocialInvitation.ShareViaFacebook(offerUrl);
    }

    /// <summary>
    /// ポップアップを閉じるボタン ボタン処理
    /// </summary>
    public void OnCloseBtn()
    {
        CustomStackPopupManager.Instance.Close();
    }


    /// <summary>
    /// ポップアップを初期化
    /// </summary>
    private void Initialize(int roomCode, string roomTitle, DifficultyCode difficulty, string offerUrl, bool isBoost, MultiRoomCommand roomCommand) {
        this.roomCode = roomCode;
        this.roomTitle = roomTitle;
        this.difficulty = difficulty;
        this.offerUrl = offerUrl;
        this.isBoost = isBoost;
        this.roomCommand = roomCommand;

        // 注意文言を表示
        worldChatWarningMessage.text = Localizer.Translate(DictQuestPrior.PromptSendBattleCodeWarning, ConstantManager.GetValue(ConstantMasterKeys.MultiRoomNextWorldChatSendableSec));

        // If the next sendable time is equal to or earlier than now, the button is enabled at
        // once. Otherwise the coroutine locks it and counts down.
        var nextWorldChatSendableAt = roomCommand.NextWorldChatSendableAt;
        // 送信可能かどうか
        if (nextWorldChatSendableAt <= DateUtil.Now)
        {
            // 送信可能なら実行ボタンを有効化
			worldChatBtn.Enabled = true;
            this.worldChatUnsendMessage.gameObject.SetActive(false);
        }
        else
        {
            // 送信不可なら送信まで残り時間表示
            this.StartCoroutine(this.CreateBtnLockRoutine(nextWorldChatSendableAt));
        }
    }

    void Close() {
        CustomStackPopupManager.Instance.Close();
    }
            
    private void OpenTextBox(string chId)
    {
        var defaultMessage = string.Empty;
        // Special difficulty gets its own message keys without a difficulty name. In both branches
        // the boost flag picks the boost variant of the key.
        if (difficulty != DifficultyCode.special)
        {
            // The difficulty code is cast to int and used directly as an index into the difficulty
            // name table.
            var difficultyName = Localizer.Translate(DictQuestPrior.DifficultyNameByCode[(int)difficulty]);
            var key = isBoost ? DictQuestPrior.ReceptionBoostDefaultOfferMessage : DictQuestPrior.ReceptionDefaultOfferMessage;
            defaultMessage = Localizer.Translate(key, roomTitle, difficultyName);
        }
        else
        {
            var key = isBoost ? DictQuestPrior.SpecialReceptionBoostDefaultOfferMessage : DictQuestPrior.SpecialReceptionDefaultOfferMessage;
            defaultMessage = Localizer.Translate(key, roomTitle);
        }

        CustomStackPopupManager.Instance.Open("Default/Prefabs/UI/Common/MiddleTextBoxPopup", 
			(GameObject go) => { 
                // Submitting the message shares it and opens the confirmation only when the share
                // callback fires. Cancel closes just the text box.
                go.GetComponent<MiddleTextBoxPopup>().Initialize(defaultMessage, 
                    (string mes) => { roomCommand.ShareChat(chId, mes, () => { OpenSentPopup(); }); },
                    () => { CustomStackPopupManager.Instance.Close(); });
			}, 
			null, null);
    }

    private void OpenSentPopup()
    {
        var message = Localizer.Translate(DictQuestPrior.ReceptionChatSentMessage);
        // CloseAll clears the whole popup stack, including this share popup.
        CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(message, new PopupButton(Jalvezo.Common.DictionaryKeys.Common.Ok, () => { CustomStackPopupManager.Instance.CloseAll(); }));
    }

    private IEnumerator CreateBtnLockRoutine(long nextSendableSec)
    {
		this.worldChatBtn.Enabled = false;
        this.worldChatUnsendMessage.gameObject.SetActive(true);

        // The label shows the difference between the sendable time and now, refreshed about once a
        // second. For example, with a sendable time 30 ahead it shows 30, then counts down to 0.
        // Once now passes the sendable time, the loop ends and the button unlocks.
        while (nextSendableSec >= DateUtil.Now)
        {
            var remainSec = nextSendableSec - DateUtil.Now;
            this.worldChatUnsendMessage.text = Localizer.Translate(DictQuestPrior.PromptSendBattleCodeRemainSec, remainSec.ToString());
            yield return new WaitForSeconds(1f);
        }

		this.worldChatBtn.Enabled = true;
        this.worldChatUnsendMessage.gameObject.SetActive(false);
    }
}
