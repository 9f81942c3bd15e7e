/*
 * Connects room screens to the room view model: player list changes are passed on to it, and room
 * data such as characters and start type is read from it. ShareChat posts a room invite to a chat
 * channel, connecting first when chat is offline, and throttles world chat by recording the next
 * allowed send time. StartQuest handles two start paths: a force start begins a countdown service
 * once. A normal start, or any later call after a force start has begun, checks the party and room
 * before switching to the multiplayer quest scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jackpot.Messaging;
using Jalvezo.Common;
using Jalvezo.Extensions;

public class MultiRoomCommand
{
    /// <summary>
    /// Joins the message text and the room code with "##"; "Join me" with code 1234 gives "Join
    /// me##1234".
    /// </summary>
    const string ShareChatFormat = "{0}##{1}";

    MultiRoomViewModel roomVM;
    MultiRoomCountDownService countDowner;
    bool isForceStarting;

    /// <summary>
    /// Starts at the current time, so world chat is allowed right away; a successful world chat
    /// share moves it forward.
    /// </summary>
    public long NextWorldChatSendableAt { get; private set; }

    int CountDownSec { get { return ConstantManager.GetValue(ConstantMasterKeys.MultiRoomCountDownTime); } }

    public MultiRoomCommand(MultiRoomViewModel roomVM)
    {
        this.roomVM = roomVM;
        NextWorldChatSendableAt = DateUtil.Now;
    }

    public void SetPlayers(List<MultiRoomPlayer> players)
    {
        roomVM.SetPlayers(players);
    }

    public void EntryPlayer(MultiRoomPlayer player)
    {
        roomVM.AddPlayer(player);
    }

    public void LeavePlayer(MultiRoomPlayer player)
    {
        roomVM.RemovePlayer(player);
    }

    public void UpdatePlayer(MultiRoomPlayer player)
    {
        roomVM.UpdatePlayer(player);
    }

    public void ShareChat(string chId, string message, Action onSuccess = null)
    {
        var sendMessage = string.Format(ShareChatFormat, message, roomVM.Room.Code);

        // Defined once so the connected and not-yet-connected paths send the same message.
        Action processTalk = () => {
            ChatManager.Instance.Talk(chId, sendMessage, talk => {
                // The world chat cooldown is set only when the caller passed a success callback.
                if (onSuccess != null) {
                    if (chId == ChatManager.Instance.GetWorldChatChannel().Id) {
                        // With now at 1000 and a configured 30 seconds, the next world chat send
                        // is allowed at 1030.
                        NextWorldChatSendableAt = DateUtil.Now + ConstantManager.GetValue(ConstantMasterKeys.MultiRoomNextWorldChatSendableSec);
                    }

                    onSuccess();
                }
            }, ChatErrorHandler.OnFailed);
        };

        if (ChatManager.Instance.IsConnected) {
            processTalk();
        }
        else {
            ChatManager.Instance.Connect(() => {
                processTalk();
            }, null);
        }
    }

    public IEnumerable<MultiCharacter> GetCharacters()
    {
        return roomVM.Room.Characters;
    }

    public QuestMultiRoom.StartType GetStartType()
    {
        return roomVM.Room.QuestStartType;
    }

    public void PreStart()
    {
        roomVM.UpdateRemainSec(CountDownSec);
    }

    public void StartQuest(QuestMultiRoom.StartType startType, Predicate<IEnumerable<long>> validator, Action onRetry, Action onSuccess, Action onFailed)
    {
        var room = roomVM.Room;

        // The flag lets only the first force start create a countdown; later calls take the
        // scene-change branch instead.
        if (startType == QuestMultiRoom.StartType.ForceStart && !isForceStarting) {
            isForceStarting = true;

            // Players other than the room owner get a toast saying the quest starts in
            // CountDownSec seconds.
            if (Jalvezo.Common.User.Instance.PersonId != room.Owner.PersonId) {
                var pattern = Peldaria.Localizer.Translate(DictionaryKeys.QuestPrior.WillStart, CountDownSec);
                CustomStackPopupManager.Instance.OpenCommonToast(null, null).Initialize(pattern);
            }

            SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayYes);
            // The countdown reports each remaining second to the view model, calls onRetry when it
            // ends, and calls onFailed if the player count changes.
            countDowner = MultiRoomCountDownService.StartCountDown(CountDownSec, roomVM, this, roomVM.UpdateRemainSec, onRetry, onFailed);
        }
        else if (startType == QuestMultiRoom.StartType.Start || isForceStarting) {
            GotoQuestScene(validator, onSuccess, onFailed);
        }
    }

    public void StopCountDown()
    {
        if(countDowner != null) countDowner.Stop();
    }

    void GotoQuestScene(Predicate<IEnumerable<long>> validator, Action onSuccess, Action onFailed)
    {
        var characterIds = roomVM.Room.Characters.Select(c => c.StackId);

        // Both checks call onFailed and stop before the scene change: first the caller's validator
        // over the characters' stack ids, then the room's CanStart flag.
        if (!validator(characterIds)) {
            onFailed();
            return;
        }

        if (!roomVM.Room.CanStart) {
            onFailed();
            return;
        }

        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayGoQuest);
        SceneManager.GotoQuestMulti();
        onSuccess();
    }
}
