/*
 * Runs the multiplayer room scene. The static SceneLoadEvent runs before the scene: it stores the
 * party page id and share URL in the application cache, marks the scene ready to load and pauses
 * the Photon message queue. OnAwake resumes the queue. OnStart reads the cached pair, removing it
 * from the cache, and builds the room model, its view model and its command in that order. It then
 * hands these to the Photon command and to every view. Finally it registers the current room
 * players and broadcasts this client's characters. OnStart depends on SceneLoadEvent having stored
 * the pair first.
 */
using UnityEngine;
using Jackpot;
using Jalvezo.Common;
using Peldaria;
using Jalvezo.Extensions;
using User = Jalvezo.Common.User;

public class QuestMultiRoomSceneController : BaseSceneController
{
    [SerializeField]
    private MultiRoomHeaderView headerView;
    [SerializeField]
    private MultiRoomBalloonView balloonView;
    [SerializeField]
    private MultiPersonListView personListView;
    [SerializeField]
    private MultiRoomPartySelectView partySelectView;
    [SerializeField]
    private StageRecommendTypeView recommendTypeView;
    [SerializeField]
    private MultiRoomFooterView roomFooterView;
    [SerializeField]
    private MultiRoomChatView chatView;
    [SerializeField]
    private MultiRoomPhotonCommand photonCommand;

    [SerializeField]
    private QuestStageBgView bgView;
    
	/// <summary>
	/// This key links SceneLoadEvent, which writes the pair, to OnStart, which reads it.
	/// </summary>
	private static readonly string SceneParamKey = "MultiRoomSceneParamKey";

    public class HostSceneParams : BaseParams
    {
        public HostSceneParams(int partyPageId, string shareUrl) {
            this.PartyPageId = partyPageId;
            this.ShareUrl = shareUrl;
        }

        public int PartyPageId { get; private set; }
        public string ShareUrl { get; private set; }
    }

    public static HostSceneParams CreateHostParams(int partyPageId, string shareUrl) {
        return new HostSceneParams(partyPageId, shareUrl);
    }

    public static void SceneLoadEvent(BaseParams args)
    {
        int partyPageId;
        string shareUrl = string.Empty;

        // A host entry brings an explicit page id and share URL; any other entry uses the user's
        // current party page and leaves the share URL empty.
        if (args is HostSceneParams)
        {
            var hostParams = (args as HostSceneParams);
            partyPageId = hostParams.PartyPageId;
            shareUrl = hostParams.ShareUrl;
        }
        else
        {
            partyPageId = User.Instance.PersonInfo.CurrentParty.page_id;
        }

        ApplicationCache.Instance.Set(SceneParamKey, new Tuple<int, string>(partyPageId, shareUrl));
		SceneManager.IsReadyLoad = true;
        // Incoming Photon messages are held back during the scene change; OnAwake turns the queue
        // back on.
        PhotonService.Instance.IsMessageQueueRunning = false;
    }
	
	private Tuple<int, string> GetPartyPageIdAndShareUrlFromCache()
	{
		var cache = ApplicationCache.Instance.Get<Tuple<int, string>>(SceneParamKey);
		// The entry is removed right after it is read, so the cached pair serves one scene start
		// only.
		ApplicationCache.Instance.Remove(SceneParamKey);
		return cache;	
	}

    protected override void OnAwake()
    {
        IsShowHeader = false;
        IsShowFooter = false;
        PhotonService.Instance.IsMessageQueueRunning = true;
    }

    protected override void OnStart()
    {
        var roomProperty = PhotonService.Instance.CurrentRoom.CreateRoomProperty();
		var personInfo = User.Instance.PersonInfo;
		var isMasterClient = PhotonService.Instance.Myself.isMasterClient;
        var partyPageIdAndShareUrl = GetPartyPageIdAndShareUrlFromCache();
        var partyPageId = partyPageIdAndShareUrl.Item1;
        var shareUrl = partyPageIdAndShareUrl.Item2;

        var quest = new QuestMultiRoom(roomProperty);
        var roomVM = new MultiRoomViewModel(quest);
        var roomCmd = new MultiRoomCommand(roomVM);

        // The Photon command is set up before the views because the party select, footer and chat
        // views all take it as a dependency.
        photonCommand.Initialize(roomCmd, PhotonService.Instance, isMasterClient);

        var roomTitle = roomProperty.Title;
        var difficulty = roomProperty.Difficulty;
        headerView.Initialize(roomProperty.AreaId, roomProperty.StageId, roomProperty.IsPrivate, roomProperty.BoostContents, personInfo.stone);

        balloonView.Initialize(roomProperty.RoomCode, roomProperty.Comment);
        personListView.Initialize(personInfo.id, roomVM);
        partySelectView.Initiailize(partyPageId, photonCommand, roomVM);
        recommendTypeView.Initialize(roomProperty.AreaId, roomProperty.StageId, roomProperty.Difficulty);
        roomFooterView.Initialize(isMasterClient, roomTitle, difficulty, shareUrl, roomProperty.IsBoost, photonCommand, roomCmd, roomVM);

        chatView.Initialize(photonCommand, personInfo.id, roomVM);

        // Fade-in is allowed only after the background view reports through this callback.
        bgView.Initialize(roomProperty.AreaId, roomProperty.StageId, () => {
            SceneManager.IsReadyFadeIn = true;
        });

        //ルームのプレイヤー情報の登録
        roomCmd.SetPlayers(photonCommand.GetRoomPlayers());

        //キャラ情報の同期
        photonCommand.NotifyCharacterUpdate(partyPageId);
    }

    protected override void OnEscape()
    {
        // The back key behaves exactly like the footer's back button.
        this.roomFooterView.OnBackBtn();
    }
}
