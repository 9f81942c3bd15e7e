/*
 * Drives the multiplayer room's footer buttons from local taps and from the room view model.
 * Initialize stores the room data and the command objects, shows the owner or member button set,
 * and binds three handlers. Taps are passed to MultiRoomPhotonCommand or open popups. Start-type,
 * countdown and player-list changes then enable or disable the buttons. Once a countdown value
 * above zero arrives, isStart stays true, and the back and offer buttons stay disabled from then
 * on.
 */
using System.Linq;
using UnityEngine;

public class MultiRoomFooterView : MonoBehaviour
{
    private const string CountDownFormat = "バトルまで {0}";
    private const int CountDownSec = 10;

    [SerializeField]
    private Jalvezo.Common.ButtonAction startBtn;

    [SerializeField]
    private UILabel startBtnLabel;

    [SerializeField]
    private Jalvezo.Common.ButtonAction readyBtn;

    [SerializeField]
    private Jalvezo.Common.ButtonAction unreadyBtn;

    [SerializeField]
    private UILabel readyBtnLabel;

    [SerializeField]
    private Jalvezo.Common.ButtonAction offerBtn;

    [SerializeField]
    private Jalvezo.Common.ButtonAction backBtn;

    /// <summary>
    /// Room code, title, difficulty, share URL and boost flag are kept only to be handed to the
    /// share popup in OnOfferBtn.
    /// </summary>
    private bool isOwner;
    private int roomCode;
    private string roomTitle;
    private Peldaria.DifficultyCode difficulty;
    private string shareUrl;
    private bool isBoost;
    private MultiRoomPhotonCommand photonCommand;
    private MultiRoomCommand roomCommand;

    /// <summary>
    /// Local copy of this member's ready state, flipped on each ready tap; isStart becomes true on
    /// the first positive countdown value and is never reset here.
    /// </summary>
    private bool isReady;
    private bool isStart;
    private QuestMultiRoom.StartType startType;

    public void Initialize(bool isOwner
                         , string roomTitle
                         , Peldaria.DifficultyCode difficulty
                         , string shareUrl
                         , bool isBoost
                         , MultiRoomPhotonCommand photonCommand
                         , MultiRoomCommand roomCommand
                         , MultiRoomViewModel roomVM)
    {
        this.isOwner = isOwner;
        roomCode = roomVM.Room.Code;
        this.roomTitle = roomTitle;
        this.difficulty = difficulty;
        this.shareUrl = shareUrl;
        this.isBoost = isBoost;
        this.photonCommand = photonCommand;
        this.roomCommand = roomCommand;
        isReady = false;

        // The owner gets start and offer; a member gets whichever of ready or unready matches
        // isReady, and isReady was just reset, so ready is shown.
        startBtn.gameObject.SetActive(isOwner);
        offerBtn.gameObject.SetActive(isOwner);
        readyBtn.gameObject.SetActive(!isOwner && !isReady);
        unreadyBtn.gameObject.SetActive(!isOwner && isReady);

        roomVM.BindStartType(OnChangedStartType);
        roomVM.BindRemainSec(OnChangedRemainSec);
        roomVM.BindPlayers(OnChangedPlayer);
    }

    public void OnStartBtn()
    {
        photonCommand.NotifyQuestStart();
    }

    public void OnReadyBtn()
    {
        // The state flips before it is sent, so the value sent is the new one, and the two button
        // objects then swap visibility.
        isReady = !isReady;
        photonCommand.NotifyReady(isReady);

        readyBtn.gameObject.SetActive(!isOwner && !isReady);
        unreadyBtn.gameObject.SetActive(!isOwner && isReady);
    }

    public void OnBackBtn()
    {
        // Back is disabled during the countdown and while this player is ready, so taps in those
        // states do nothing.
        if (!backBtn.Enabled) { return; }

        // The owner must confirm in a popup: No only closes the popup, Yes leaves the room and
        // then closes it; a member leaves at once.
        if (isOwner)
        {
            CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
                Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.QuestPrior.ReceptionConfirmDissolution),
                new PopupButton(Jalvezo.Common.DictionaryKeys.Common.No, () =>
                {
                    CustomStackPopupManager.Instance.Close();
                }),
                new PopupButton(Jalvezo.Common.DictionaryKeys.Common.Yes, () =>
                {
                    photonCommand.LeaveRoom();
                    CustomStackPopupManager.Instance.Close();
                })
            );
        }
        else
        {
            photonCommand.LeaveRoom();
        }
    }

    public void OnOfferBtn()
    {
        RoomCodeSharePopup.Open(roomCode, roomTitle, difficulty, shareUrl, isBoost, roomCommand);
    }

    private void OnChangedStartType(object sender, Jackpot.PropertyChangedEventArgs<QuestMultiRoom.StartType> e)
    {
        startType = e.NewValue;
        if (isOwner)
        {
            // Start stays tappable for every start type except Impossibility.
            startBtn.Enabled = startType != QuestMultiRoom.StartType.Impossibility;
        }
    }

    private void OnChangedRemainSec(object sender, Jackpot.PropertyChangedEventArgs<int> e)
    {
        // The view model starts this value at -1, so nothing changes until a countdown begins; for
        // 7, both labels show the format filled with 7, and start, back and offer are disabled.
        if (e.NewValue > 0)
        {
            isStart = true;
            startBtnLabel.text = string.Format(CountDownFormat, e.NewValue);
            readyBtnLabel.text = string.Format(CountDownFormat, e.NewValue);

            startBtn.Enabled = false;
            backBtn.Enabled = false;
            offerBtn.Enabled = false;
        }
    }

    private void OnChangedPlayer(object sender, Jackpot.ListChangedEventArgs<MultiRoomPlayer> e)
    {
        // Reacts only to Edit events, which the view model raises whenever its player list is
        // replaced.
        if (e.KindIsAnyOf(Jackpot.ListChangedEventKind.Edit))
        {
            var players = sender as Jackpot.BindableList<MultiRoomPlayer>;

            // Offer stays available until the countdown starts or the room holds four players:
            // three players enable it, four disable it.
            offerBtn.Enabled = !isStart && players.Count != 4;
            // The local user's entry is found by PersonId, and back is disabled once the countdown
            // has started or that entry is ready.
            var isReady = players.First(p => p.PersonId == Jalvezo.Common.User.Instance.PersonId).IsReady;
            backBtn.Enabled = !isStart && !isReady;
        }
    }
}
