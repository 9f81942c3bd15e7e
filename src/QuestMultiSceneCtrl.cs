/*
 * Runs a multiplayer quest scene over Photon. Before the scene loads, static SceneLoadEvent caches
 * room and player data, pauses the message queue, has the master client post a stage-start request
 * and starts asset downloads; loading is allowed only when both static flags are set. In the new
 * scene, OnAwake reads the cache back and resumes messaging. Each client then broadcasts a
 * scene-ready RPC and later a quest-ready RPC, and coroutines wait until every player in the room
 * has reported before initializing and starting. IsRoomActive gates the disconnect, host-switch,
 * continue and victory paths, and only the starting host posts a failed result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Peldaria;
using Jalvezo.Common;
using Jalvezo.Extensions;
using MiniJSON;
using SoundEvents = Jalvezo.Common.SoundEvents;
using DictionaryKeys = Jalvezo.Common.DictionaryKeys;

/// <summary>
/// マルチ用クエストのシーン管理
/// </summary>
public class QuestMultiSceneCtrl : QuestSceneCtrl
{
    /// <summary>クエスト終了ダイアログのメッセージ</summary>
    private const string ConnectionFailedMessage = "通信が切断されました";

    /// <summary>クエスト用JSONの取得・マルチクエスト情報の投稿終了</summary>
    private static bool startApiCompleted;
    /// <summary>
    /// Set when asset downloads finish. Together with startApiCompleted it decides
    /// SceneManager.IsReadyLoad, and both are static so the static load-time steps can write them.
    /// </summary>
    static bool downloadCompleted;

    /// <summary>マルチプレイ用のパズルコントローラー</summary>
    private QuestMultiPuzzleCtrl multiPuzzleCtrl;
    /// <summary>ルームプロパティー</summary>
    private PhotonRoomProperty roomProp;
    /// <summary>初期に参加しているプレイヤー</summary>
    private PhotonPlayer[] initialPlayers;
    /// <summary>ホストプレイヤーかどうか</summary>
    private bool isHostPlayer;

    /// <summary>シーンの読み込みが完了したプレイヤーのリスト</summary>
    private List<int> sceneReadyPlayers = new List<int>();
    /// <summary>クエストの開始準備が完了したプレイヤーのリスト</summary>
    private List<int> questReadyPlayers = new List<int>();

    /// <summary>マルチクエストを実施中か</summary>
    public bool IsRoomActive { get; private set; }

    /// <summary>
    /// シーン遷移前にデータを保存する
    /// </summary>
    public static void SceneLoadEvent()
    {
        // Both flags are reset so values left from an earlier quest cannot let this load go ahead
        // early.
        startApiCompleted = false;
        downloadCompleted = false;
        var service = PhotonService.Instance;
        // The order of this array fixes the character slots built in CreateQuestCharacterDataList
        // and the party_ids order in the start request.
        var players = service.PlayersInRoom.ToArray();
        var playerProps = players.CreatePlayerProperties();
        var roomProp = service.CurrentRoom.CreateRoomProperty();

        //マルチ用情報をローカルに保存
        SaveApplicationCache(roomProp);
        SaveApplicationCache(players);
        SaveApplicationCache(playerProps);

        // Messaging stays paused across the scene change and is switched back on in OnAwake.
        service.IsMessageQueueRunning = false;  //メッセージの送受信を停止

        //ホストのみクエスト用JSONの取得と峰打ちリストを投稿
        if (service.Myself.isMasterClient) {
            // Only the master posts. The chat disconnect runs only after a successful response,
            // and on an error the error handler in PostMultiQuestStageStartRequest takes over.
            PostMultiQuestStageStartRequest(playerProps, roomProp, () => {
                //投稿終了したらチャットをディスコネクト
                ChatManager.Instance.Disconnect();
            });
        } else {
            // Non-host clients have no request to wait for, so only the asset download gates their
            // scene load.
            startApiCompleted = true;
            ChatManager.Instance.Disconnect();
        }

        CurrentQuest.Instance.Update(roomProp.AreaId, roomProp.StageId, roomProp.Difficulty);
        // The characters and enemy groups are built here only to choose which asset bundles to
        // download.
        List<QuestCharacterData> characters = CreateQuestCharacterDataList(playerProps);
        var enemyGroups = CreateEnemyGroupMasterList(roomProp.QuestInfo);
        DownloadAssetBundles(characters, enemyGroups, roomProp.AreaId, roomProp.StageId, OnDownloadCompleted);

        SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopFieldAll);

        //自分のパーティー情報を保持しておく
        var myPartyId = playerProps.First(p => p.PersonInfo.Id == User.Instance.PersonId).PartyId;
        var party = User.Instance.Parties.FirstOrDefault(qp => qp.id == myPartyId);
        User.Instance.PersonInfo.CurrentParty = party;
    }

    /// <summary>マルチクエストJSON取得のリクエスト</summary>
    private static void PostMultiQuestStageStartRequest(PhotonPlayerProperty[] playerProps, PhotonRoomProperty roomProp, Action onSuccess)
    {
        // party_ids is a JSON array in player-property order, and boost_info is the serialized
        // boost levels of the room.
        var param = new Dictionary<string, object> {
            { "multi_stage_code", roomProp.RoomCode },
            { "room_hash", roomProp.RoomHash },
            { "party_ids", Json.Serialize(playerProps.Select(p => p.PartyId).ToArray()) },
            { "boost_info", Json.Serialize(new QuestBoostLevel(roomProp.BoostContents).Serialize()) },
        };
        ApiRequest.CallIgnoreSystemError<MultiQuestStageStartResponse>(param, response => {
            var resp = new MultiQuestStageStartResponse(response);
            roomProp.ApplyQuestStageStartResponse(resp);
            onSuccess();
            // The flag is set after onSuccess, so TryToLoadScene sees it and the load starts if
            // the download has already finished.
            startApiCompleted = true;
            TryToLoadScene();
        }, errorCode => {
            // On an error, Photon is disconnected and loading is allowed without waiting for
            // downloads. The new scene's OnAwake then finds HasConnected false and shows the
            // connection-lost popup.
            PhotonService.Instance.Disconnect(() => SceneManager.IsReadyLoad = true);
        });
    }

    /// <summary>
    /// キャラクターのデータを作成する
    /// 参加してないプレイヤー用にキャラクターを補完する
    /// </summary>
    private static List<QuestCharacterData> CreateQuestCharacterDataList(PhotonPlayerProperty[] playerProps)
    {
        //参加しているプレイヤーごとのキャラクター数を用意
        var characters = new MultiCharacter[4];
        // Always four slots, and at least two player entries are needed. With two players the
        // order is P0 c1, P1 c1, P0 c2, P1 c2; with four, each player's first character. Any other
        // length leaves slots 2 and 3 at their default value.
        characters[0] = playerProps[0].Character1;
        characters[1] = playerProps[1].Character1;
        switch (playerProps.Length)
        {
            case 2:
                characters[2] = playerProps[0].Character2;
                characters[3] = playerProps[1].Character2;
                break;
            // With three players the slots are P0 c1, P1 c1, P2 c1, and P0 supplies the fourth
            // with its second character.
            case 3:
                characters[2] = playerProps[2].Character1;
                characters[3] = playerProps[0].Character2;
                break;
            case 4:
                characters[2] = playerProps[2].Character1;
                characters[3] = playerProps[3].Character1;
                break;
        }

        var characterList = new List<QuestCharacterData>();
        foreach (var c in characters)
        {
            var qc = new QuestCharacterData(c);
            // Auto skill is switched on for every character.
            qc.IsEnableAutoSkill = true;       //オートスキル使用状態
            characterList.Add(qc);
        }

        return characterList;
    }

    private static void OnDownloadCompleted()
    {
        downloadCompleted = true;
        TryToLoadScene();
    }

    private static void TryToLoadScene()
    {
        // Called from both the API and the download completion paths, so whichever finishes last
        // turns loading on.
        SceneManager.IsReadyLoad = startApiCompleted && downloadCompleted;
    }

    protected override void OnOpenAutoSkillDialog()
    {
        base.OnOpenAutoSkillDialog();
        // The flag is reset so that the 5-second timer, the host's RPC or a local close can each
        // end this dialog.
        autoSkillDialogClosed = false;
        TimeManager.Instance.Add(5f, () => {
            CloseAutoSkillDialog();
        });
    }

    /// <summary>
    /// Lets the timer, the RPC and a local close run the closing step only once per dialog.
    /// </summary>
    bool autoSkillDialogClosed;
    protected override void OnCloseAutoSkillDialog()
    {
        // After the room has ended, closing the dialog does not reactivate the player UI.
        if (!IsRoomActive) return;

        multiPuzzleCtrl.ActivatePlayerUI(initialPlayers);   //プレイヤーパネルをアクティブに
        base.OnCloseAutoSkillDialog();

        autoSkillDialogClosed = true;
        //自分（マスタ）がダイアログを閉じたとき一人オトモ面に
        if(PhotonService.Instance.Myself.isMasterClient) {
            // When the master closes its dialog, the other clients are told to close theirs too.
            gameObject.GetPhotonView().RPC("CloseAutoSkillDialog", PhotonTargets.Others);
        }
    }
    /// <summary>通知から一人オトモの処理を呼び出す</summary>
    [PunRPC]
    void CloseAutoSkillDialog()
    {
        // If it is not yet closed, the dialog is dismissed through the toast's screen-tap handler.
        if(!autoSkillDialogClosed) {
            autoSkillDialogClosed = true;
            if(Toast.Instance != null) {
                Toast.Instance.OnClickScreen();
            }
        }
    }

    protected override void Retired()
    {
        // IsRoomActive is cleared before disconnecting, so OnDisconnectedFromPhoton skips its
        // connection-lost popup and GameOver runs instead.
        IsRoomActive = false;
        puzzleCtrl.Pause = true;
        PhotonService.Instance.Disconnect(GameOver);
    }

    void OnDisconnectedFromPhoton()
    {
        // Only acts while the room is active. Retired, victory and the host-switch path clear the
        // flag first, so they never reach this popup.
        if (IsRoomActive)
        {
            puzzleCtrl.Pause = true;
            IsRoomActive = false;
            CloseAllDialogs();
            SystemPopup.Instance.Open(ConnectionFailedMessage, null, QuestFailed, null);
        }
    }

    /// <summary>ホストプレイヤーが抜けた処理</summary>
    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        // Remaining players are told the room has dissolved, and are disconnected and sent through
        // QuestFailed after they close the popup.
        if (IsRoomActive)
        {
            puzzleCtrl.Pause = true;
            IsRoomActive = false;
            CloseAllDialogs();
            SystemPopup.Instance.Open(DictionaryKeys.Quest.MultiDissolveRoom.Translate(), null, () => {
                PhotonService.Instance.Disconnect(QuestFailed);
            }, null);
        }
    }

    void CloseAllDialogs()
    {
        if(CustomPopup.IsShow) {
            CustomPopup.Close();
        }
        if(CustomStackPopupManager.HasInstance) {
            CustomStackPopupManager.Instance.CloseAll();
        }
    }

    private void GameOver()
    {
        // The game-over display is shown first, and QuestFailed runs two seconds later.
        multiPuzzleCtrl.UICtrl.CloseAllChatMessage();
        multiPuzzleCtrl.UICtrl.GameOver();
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayGameOver);
        TimeManager.Instance.Add(2f, QuestFailed);
    }

    private void QuestFailed()
    {
        DownloadProgressView.Instance.Close();

        //ホストのみ通信してマルチクエスト失敗
        if (isHostPlayer) {
            var param = new Dictionary<string, object>
            {
                { "multi_stage_code", roomProp.RoomCode },
                { "result", Json.Serialize(QuestScoreManager.Instance.CreateResultDetail().Serialize()) },
                { "remain_person_ids", Json.Serialize(multiPuzzleCtrl.GetRemainPersonIds()) }
            };
            // The return to the map waits for the response, which replaces the local person info.
            ApiRequest.Call<MultiQuestStageFailedResponse>(param, response => {
                var resp = new MultiQuestStageFailedResponse(response);
                User.Instance.PersonInfo = resp.person;
                ReturnToMap();
            }, null, false);
        }
        else {
            ReturnToMap();
        }
    }

    private void ReturnToMap()
    {
        FadeManager.Instance.DisableFade();
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopAllFadeOut);
        // If a wave was reached and HP is 0, the death-reason tips are shown before going to the
        // map; otherwise the player goes straight there.
        if (multiPuzzleCtrl.Wave > 0 && QuestDamageManager.Instance.BattleInfo.CurrentHP == 0)
        {
            DeadCauseManager.Instance.JudgeDeadReason(puzzleCtrl.UnitCtrl.CharacterUnits, puzzleCtrl.EnemyCtrl.AllEnemies, puzzleCtrl.PanelCtrl.Panels,
                QuestDamageManager.Instance.BattleInfo.TotalHP, QuestScoreManager.Instance.TotalTurn);
            DeadCauseManager.Instance.ShowDeadReasonTips(() =>
            {
                SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap);
            });
            return;
        }

        SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap);
    }

	protected override void ShowConfirmContinue()
	{
        if (!IsRoomActive) return;
		// The host chooses to continue or retire, while other clients only see a waiting popup
		// whose handler closes all dialogs.
		if(isHostPlayer) {
			popupCommand.ShowConfirmContinue(SendContinue, ShowConfirmRetired);
		}
		else {
			popupCommand.ShowWaitingForHostContinue(CloseAllDialogs);
		}
	}

    private void SendContinue()
    {
        var param = new Dictionary<string, object> {
            { "multi_stage_code", roomProp.RoomCode },
        };
		ApiRequest.Call<MultiQuestContinueResponse>(param, response => {
            //石を消費
            User.Instance.PersonInfo.stone -= QuestConstantManager.Instance.ContinueStoneCount;
            gameObject.GetPhotonView().RPC("NotifyContinue", PhotonTargets.All);
        }, continueErrorHandler, false);
    }
    [PunRPC]
    private void NotifyContinue()
    {
        CloseAllDialogs();
        puzzleCtrl.Revival();
    }

	protected override void ShowVictory(Action handler = null)
    {
        // This guard stops a second victory. Clearing IsRoomActive also keeps a later disconnect
        // from showing the failure popup.
        if (!IsRoomActive) return;

        multiPuzzleCtrl.UICtrl.CloseAllChatMessage();
        CloseAllDialogs();
        IsRoomActive = false;
        base.ShowVictory(handler);
    }

    protected override void GotoResultScene()
    {
        isGotoResult = true;
        var args = QuestResultSceneController.CreateParams(roomProp.RoomCode, startInfo,
            characters, startInfo.last_mission_statuses, scenarioController.GetSeenScenarioIds(),
            multiPuzzleCtrl.ClearedPersonIds);
        SceneManager.GotoScene(SceneName.QuestResult, args, false);
    }

    /// <summary>
    /// スタートエフェクトの管理・初期化前処理
    /// </summary>
    protected override void OnAwake()
    {
        multiPuzzleCtrl = puzzleCtrl.GetComponent<QuestMultiPuzzleCtrl>();
        IsRoomActive = true;

        //ローカルの保存データを読み込み
        roomProp = LoadApplicationCache<PhotonRoomProperty>();
        initialPlayers = LoadApplicationCache<PhotonPlayer[]>();
        // Host status is captured once here and is not updated by later master switches.
        isHostPlayer = PhotonService.Instance.Myself.isMasterClient;
        
        PhotonService.Instance.IsMessageQueueRunning = true;    //メッセージのやりとりを開始
        // If the connection dropped during the scene change, the connection-lost popup is shown
        // and setup is skipped.
        if (!PhotonService.Instance.HasConnected) {
            OnDisconnectedFromPhoton();
            return;
        }

        DownloadProgressView.Instance.Open("同期中");
        DownloadProgressView.Instance.ProgressUpdate(0, 0);

        startEffectManager = new QuestStartEffectManager(puzzleCtrl, puzzleCtrl.UICtrl);
        // Quest components stay hidden until InitializeQuest switches them on.
        components.SetActive(false);    //初期化が完了するまで準備中
        // The RPC targets All, so this client's own ID is also added to sceneReadyPlayers.
        gameObject.GetPhotonView().RPC("OnNotifySceneReady", PhotonTargets.All, PhotonService.Instance.Myself.ID);
        StartCoroutine(CheckSceneReady());

        multiPuzzleCtrl.InitializeTurnOwnerList(initialPlayers);
    }

    protected override void OnDestroyed()
    {
        //スーパーの処理を正しく動作させたいのでインスタンスを初期化したくない
        base.OnDestroyed();
    }

    protected override void OnEndFadeOut()
    {
        base.OnEndFadeOut();
    }

    protected override void OnEscape()
    {
        QuestMultiUICtrl uiCtrl = puzzleCtrl.UICtrl as QuestMultiUICtrl;
        // Escape closes an open chat first and only otherwise uses the base escape behaviour.
        if (uiCtrl.ChatController.IsShow)
        {
            uiCtrl.ChatController.Close();
        }
        else
        {
            base.OnEscape();
        }
    }

    [PunRPC]
    void OnNotifySceneReady(int senderId)
    {
        sceneReadyPlayers.Add(senderId);
    }

    IEnumerator CheckSceneReady()
    {
        // The scene-ready step fills the first half of the progress bar; for example, four players
        // with three ready shows 3 of 8.
        var playerCount = PhotonService.Instance.PlayersInRoom.Count();
        // The check is against the players currently in the room, so a player who leaves is no
        // longer waited for.
        while (!AllPlayersInList(sceneReadyPlayers)) {
            DownloadProgressView.Instance.ProgressUpdate(sceneReadyPlayers.Count, playerCount * 2);
            yield return null;
        }
        // The bar is set to exactly half before initialization, and initialization runs only if
        // the room is still active.
        if (IsRoomActive) {
            DownloadProgressView.Instance.ProgressUpdate(1, 2);
            InitializeQuest();
        }
    }

    private void InitializeQuest()
    {
        components.SetActive(true);

        //プレイヤー情報からクエストに挑戦するキャラクターのリストを作る
        var playerProp = LoadApplicationCache<PhotonPlayerProperty[]>();
        List<QuestCharacterData> characters = CreateQuestCharacterDataList(playerProp);

        //ルームプロパティーからステージの情報と自分のリタイア縛りを取得
        this.roomProp = PhotonService.Instance.CurrentRoom.CreateRoomProperty();
        // First throws if the room has no mission status for the local person.
        var personMissions = this.roomProp.MissionStatus.Where(m => m.person_id == User.Instance.PersonInfo.id).First();
        var stageInfo = this.roomProp.QuestInfo;
        stageInfo.last_mission_statuses = personMissions.mission_status_list;

        scenarioController = new QuestScenarioController(this);
        using(var scenarioMasterConnection = new QuestStageConstMasterConnection())
        {
            QuestStageConstMaster questStageConstMasterById = scenarioMasterConnection.GetByGeo(stageInfo.area_id, stageInfo.stage_id, stageInfo.difficulty);
            // Scenarios are loaded only when the stage master marks the stage as multiplay-only.
            if(questStageConstMasterById != null && questStageConstMasterById.multiplay_only == true)
            {
                scenarioController.LoadScenarios(stageInfo.area_id, stageInfo.stage_id);
            }
        }
        
        InitializeOnAwake(stageInfo, characters, scenarioController);
        DeadCauseManager.Instance.Init(stageInfo, false);
    }

    /// <summary>クエストの準備完了通知</summary>
    public override void StartQuest() {
        gameObject.GetPhotonView().RPC("OnNotifyReadyToStart", PhotonTargets.All, PhotonService.Instance.Myself.ID);
        StartCoroutine(CheckQuestReady());
    }

    [PunRPC]
    void OnNotifyReadyToStart(int senderId) {
        questReadyPlayers.Add(senderId);
    }

    IEnumerator CheckQuestReady()
    {
        var playerCount = PhotonService.Instance.PlayersInRoom.Count();
        while (!AllPlayersInList(questReadyPlayers))
        {
            // The quest-ready step fills the second half of the bar; for example, four players
            // with two ready shows 6 of 8.
            DownloadProgressView.Instance.ProgressUpdate(questReadyPlayers.Count + playerCount, playerCount * 2);
            yield return null;
        }
        // The progress view closes either way, but the base quest start runs only while the room
        // is active.
        DownloadProgressView.Instance.Close();
        if (IsRoomActive) {
            base.StartQuest();
        }
    }

    /// <summary>
    /// Only the current players are checked, so IDs of departed players or duplicate entries in the
    /// list do not matter.
    /// </summary>
    private bool AllPlayersInList(List<int> list)
    {
        foreach (var p in PhotonService.Instance.PlayersInRoom) {
            if (!list.Contains(p.ID)) {
                return false;
            }
        }
        return true;
    }

    // マルチの場合は、連続クエストや再挑戦はないので、何もしない
    protected override void PostProgress(bool isContinue) { }
}
