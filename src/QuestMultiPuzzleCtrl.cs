/*
 * Runs the multiplayer side of the quest puzzle over Photon. Player input reaches overrides that
 * broadcast a command instead of acting, and every client, the sender included, replays that
 * command from a queue, so all boards change in the same order. Update takes one command from the
 * queue at a time, and rpcRunning blocks the next one until the current handler, or a finish
 * callback such as a rotation, move or enemy-action handler, clears it. A four-slot turn owner
 * list maps each character slot to a player, and only that player's client sends input commands.
 * The master client alone sends enemy actions, turn skips and the clear result, and it kicks
 * owners whose network timer runs out.
 */
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// エントリーポイント マルチプレイ部分
/// </summary>
public class QuestMultiPuzzleCtrl : QuestPuzzleCtrl
{
    /// <summary>
    /// Cached PhotonService instance, set in Start; every Myself and isMasterClient check in this
    /// class reads from it.
    /// </summary>
    private PhotonService photon;
    /// <summary>
    /// PhotonView on this game object, set in Start; every RPC in this class is sent through it.
    /// </summary>
    private PhotonView photonView;
    /// <summary>
    /// Player whose client controls the current character's turn. It is recomputed from
    /// turnOwnerList in Initialize and ReadyToNextTurn, and it is null when no character has the
    /// turn.
    /// </summary>
    private PhotonPlayer turnOwner;
    /// <summary>
    /// True from StartAttack until StartAttackRPC is replayed. The attack timeout kicks the owner
    /// only while it is set, and an owner disconnect during this window makes the master send
    /// StartAttack itself.
    /// </summary>
    private bool isWaitingAttack;

    /// <summary>
    /// Maps the current-turn character to its owner by its slot index in CharacterUnits. For
    /// example, the third unit (index 2) in a two-player room returns players[0] from the 1, 2, 1,
    /// 2 pattern. Returns null when no unit has the turn.
    /// </summary>
    public PhotonPlayer CalcTurnOwner()
    {
        QuestCharacterUnit unit = unitCtrl.GetCurrentTurnCharacter();
        if (unit == null) return null;
        
        int index = unitCtrl.CharacterUnits.IndexOf(unit);
        return turnOwnerList[index];
    }
    
    public bool isMyTurn
    {
        // Compares IDs rather than references, so a different PhotonPlayer object for the same
        // player still matches.
        get { return turnOwner != null && photon.Myself.ID == turnOwner.ID; }
    }

    /// <summary>
    /// スキル使用可能判定
    /// </summary>
    public override bool CanUseSkill
    {
        get
        {
            // Skills are offered only on the turn owner's client, on top of the base rules.
            return isMyTurn && base.CanUseSkill;
        }
    }

    /// <summary>
    /// キャラクターの順番プレイリスト
    /// </summary>
    public PhotonPlayer[] turnOwnerList { get; private set; }
    /// <summary>
    /// Copy taken at the end of InitializeTurnOwnerList, before disconnects overwrite slots with
    /// the master client; Initialize uses it for the thumbnail numbers.
    /// </summary>
    public PhotonPlayer[] InitialTurnOwnerList { get; private set; }
    
    /// <summary>
    /// ターンオーナーのプレイヤー番号
    /// </summary>
    public int TurnOwnerPlayerNum { get { return GetPlayerNumber(turnOwner); } }
    
    /// <summary>
    /// Display name of the turn owner; needs turnOwner to be set.
    /// </summary>
    public string TunrOwnerPlayerNmae { get { return turnOwner.name; } }

    /// <summary>
    /// クリアしたお客様IDリスト
    /// </summary>
    public List<int> ClearedPersonIds { get; private set; }

    /// <summary>
    /// ターンの残り時間を管理
    /// </summary>
    public QuestMultiNetworkTimer netTimer { get; private set; }

    /// <summary>
    /// ターン管理用のフラグ
    /// </summary>
    public bool InTurn { get; private set; }

    #region RPCCommand

    /// <summary>
    /// 通信に使用するコマンド
    /// 
    /// コマンドに割り当てる数字は、最大255まで割り当てる事ができる
    /// </summary>
    public enum RPCCmd : byte
    {
        /// <summary>パネル選択 </summary>
        PanelSelect,
        /// <summary>パネル回転 </summary>
        PanelRotation,
        /// <summary>パネル移動 </summary>
        PanelMove,
        /// <summary>パネル移動戻し </summary>
        PanelMoveBack,
        /// <summary>通常連結 </summary>
        ChainNormal,
        /// <summary>魔力爆発連結 </summary>
        ChainManaburst,
        /// <summary>攻撃開始 </summary>
        StartAttack,
        /// <summary>攻撃開始（自動戦闘） </summary>
        StartAttackAuto,
        /// <summary>敵行動 </summary>
        InvokeEnemyAction,
        /// <summary>敵行動完了 </summary>
        OnEnemyActionAllEnd,
        /// <summary>スキル発動 </summary>
        InvokeSkill,
        /// <summary>魔力爆発発動 </summary>
        InvokeManaburst,
        /// <summary>敵指定 </summary>
        SetTargetEnemy,
        /// <summary>ターン開始タイマー </summary>
        NetTimerStart,
        /// <summary>プレイヤータイムアップ </summary>
        TurnOwnerTimeup,
        /// <summary>ターンオーナー交代 </summary>
        TurnSkip,
        /// <summary>クリア </summary>
        Clear,
        /// <summary>チャットによる魔力爆発ボーナス </summary>
        ManaburstBonus,
    }

    /// <summary>
    /// コマンドに付随する情報を持つ構造体
    /// </summary>
    private struct RPCCommand
    {
        public RPCCmd cmd;
        public object[] data;
        public RPCCommand(byte cmd, object[] data)
        {
            // Enum.ToObject accepts any byte, so a value with no named member still yields an
            // RPCCmd and reaches the default branch of RunRPCCommand, which only releases the
            // lock.
            this.cmd = (RPCCmd)Enum.ToObject(typeof(RPCCmd), cmd);
            this.data = data;
        }
    }

    /// <summary>
    /// 受信したコマンドを順番に実行するためのキュー
    /// </summary>
    private Queue<RPCCommand> rpcCmdQueue = new Queue<RPCCommand>();



    #endregion

    #region MainGameLogic

    /// <summary>
    /// プレイヤーUI表示中か判定
    /// </summary>
    private bool isPlayerUIActive;

    /// <summary>
    /// お客様ごとの目押し操作表示判定
    /// </summary>
    protected virtual bool IsShowForceAttack
    {
        // Shown only on the owner's client, and only while the force-attack button is not already
        // enabled.
        get { return !uiCtrl.IsEnableForceAttack && isMyTurn; }
    }

    /// <summary>
    /// お客様ごとの自動戦闘判定
    /// </summary>
    protected override bool IsAutoAttack
    {
        // Auto attack fires only for the owner, only before any move this turn, and only while not
        // paused. Other clients wait for the owner's StartAttackAuto command.
        get { return isAutoAttack && !Pause && !isMovedFromTurnStart && isMyTurn; }
    }

    #endregion

    /// <summary>
    /// 行動順リストを生成して初期化する
    /// </summary>
    public void InitializeTurnOwnerList(PhotonPlayer[] players)
    {
        // Always four slots, one per party character position, whatever the player count.
        turnOwnerList = new PhotonPlayer[4];

        // Player numbers follow the order of players: the first gets 1, the second 2, and so on.
        // Every player starts with auto attack off.
        playerNumList = new Dictionary<int, int>();
        autoStatusList = new Dictionary<int, bool>();
        int playerNum = 1; // 1からスタート
        foreach (PhotonPlayer p in players)
        {
            playerNumList[p.ID] = playerNum;
            autoStatusList[p.ID] = false;
            playerNum++;
        }

        switch (players.Length)
        {
            // Any length outside 2 to 4 is treated like a single player, so all four slots get
            // players[0].
            default:
            case 1: // 1, 1, 1, 1
                turnOwnerList[0] = players[0];
                turnOwnerList[1] = players[0];
                turnOwnerList[2] = players[0];
                turnOwnerList[3] = players[0];
                break;

            case 2: // 1, 2, 1, 2
                turnOwnerList[0] = players[0];
                turnOwnerList[1] = players[1];
                turnOwnerList[2] = players[0];
                turnOwnerList[3] = players[1];
                break;

            // With three players, the first player also takes the fourth slot.
            case 3: // 1, 2, 3, 1
                turnOwnerList[0] = players[0];
                turnOwnerList[1] = players[1];
                turnOwnerList[2] = players[2];
                turnOwnerList[3] = players[0];
                break;

            case 4: // 1, 2, 3, 4
                turnOwnerList[0] = players[0];
                turnOwnerList[1] = players[1];
                turnOwnerList[2] = players[2];
                turnOwnerList[3] = players[3];
                break;
        }

        isPlayerUIActive = false;
        // Clone keeps a separate array, so later slot replacements on disconnect leave the initial
        // order unchanged.
        InitialTurnOwnerList = (PhotonPlayer[])turnOwnerList.Clone();
    }
    
    /// <summary>
    /// ロジックを前進させるため
    /// ターンオーナーがいなくなっていた場合、部屋のマスターにターンオーナーを変更する
    /// </summary>
    private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Photon callback. Every slot the leaving player held is handed to the master client; for
        // example, with 1, 2, 1, 2 and player 2 leaving, the list becomes 1, master, 1, master.
        for (int i = 0; i < turnOwnerList.Length; ++i) {
            if (otherPlayer.ID == turnOwnerList[i].ID) {
                turnOwnerList[i] = PhotonNetwork.masterClient;
            }
        }

        // Thumbnails and auto icons are refreshed only once ActivatePlayerUI has set this flag.
        if (isPlayerUIActive)
        {
            uiCtrl.SetThumbnailPlayerNumbers(turnOwnerList);
            uiCtrl.SetAutoUI(turnOwnerList);
        }

        // If the player who had the turn left, the master moves the turn on: an attack already
        // waiting is sent as StartAttack, and if the turn timer hasn't started, the turn is
        // skipped. turnOwnerDisconnected also lets the master send later attacks from StartAttack
        // and StartAttackAuto.
        if (turnOwner != null && turnOwner.ID == otherPlayer.ID)
        {
            turnOwnerDisconnected = true;
            if (photon.Myself.isMasterClient)
            {
                if (isWaitingAttack)
                {
                    SendRPCCommand(RPCCmd.StartAttack);
                }
                else if (!QuestTimeManager.Instance.IsTimerStart)
                {
                    TurnSkip();
                }
            }
        }
    }

    /// <summary>
    /// ターンオーナーが切断したか判定
    /// </summary>
    private bool turnOwnerDisconnected;

    /// <summary>
    /// 次のターンに進める
    /// </summary>
    protected override void ReadyToNextTurn()
    {
        // The owner is recomputed first, because isMyTurn below and the base turn setup depend on
        // it.
        turnOwner = CalcTurnOwner();
        turnOwnerDisconnected = false;

        if (isMyTurn)
        {
            // Popups are closed only on the owner's client. Assist is enabled for the owner and
            // disabled on every other client.
            if (CustomPopup.IsShow)
            {
                CustomPopup.Close();
            }
            if (CommonPopup.Instance != null) 
            {
                CommonPopup.Instance.Close();
            }
            if (CustomStackPopupManager.IsShow) 
            {
                CustomStackPopupManager.Instance.CloseAll();
            }
            QuestAssistManager.Instance.IsEnable = true;
        }
        else
        {
            QuestAssistManager.Instance.IsEnable = false;
        }
        UnitCtrl.CleanupPosition();
        base.ReadyToNextTurn();

        // Every client enters the waiting phase of the network timer; the owner also broadcasts
        // NetTimerStart.
        NetTimerStart();
        InTurn = true;
        // Clearing inWaveMoving lets RunRPCCommand resume after a wave transition.
        inWaveMoving = false;

        QuestArrowViewController.Instance.SetTarget(currentUnit);
        QuestArrowViewController.Instance.Hide();

        // The override of CheckReadyAutoAttack below is empty, so virtual calls to it do nothing.
        // This explicit base call is where the check runs, after the owner, timer and InTurn are
        // set.
        base.CheckReadyAutoAttack();

        // 次の番のプレイヤーのためのRPC開始
        rpcRunning = false;
    }
    protected override void CheckReadyAutoAttack()
    {
    }
    
    /// <summary>
    /// プレイヤーに応じて割り当てられた番号
    /// </summary>
    Dictionary<int, int> playerNumList;
    /// <summary>
    /// プレイヤーごとの自動戦闘状態
    /// </summary>
    Dictionary<int, bool> autoStatusList;

    /// <summary>
    /// プレイヤーごとの番号を調べる
    /// </summary>
    public int GetPlayerNumber(PhotonPlayer player)
    {
        // Throws KeyNotFoundException for a player that was not passed to InitializeTurnOwnerList.
        return playerNumList[player.ID];
    }

    /// <summary>
    /// プレイヤーごとの自動戦闘状態を調べる
    /// </summary>
    public bool IsAuto(PhotonPlayer player)
    {
        return autoStatusList[player.ID];
    }

    /// <summary>
    /// プレイヤー表示用UI表示状態にする
    /// </summary>
    public void ActivatePlayerUI(PhotonPlayer[] initialPlayers)
    {
        // Enables the UI refresh in OnPhotonPlayerDisconnected.
        isPlayerUIActive = true;
        
        // 再接続できなかったプレイヤーを変更する
        var ids = PhotonService.Instance.PlayersInRoom.Select(p => p.ID);
        // Any slot owned by a player no longer in the room goes to the master client, the same
        // rule the disconnect callback applies.
        for (int i = 0; i < turnOwnerList.Length; ++i)
        {
            if (!ids.Contains(turnOwnerList[i].ID))
            {
                turnOwnerList[i] = PhotonNetwork.masterClient;
            }
        }
        var multiUICtrl = uiCtrl.GetComponent<QuestMultiUICtrl>();
        multiUICtrl.ActivateDisconnectPlayerView(initialPlayers);
        uiCtrl.SetThumbnailPlayerNumbers(turnOwnerList);
    }
    
    /// <summary>
    /// 残っているプレイヤーのお客様IDリストを取得する
    /// </summary>
    public List<int> GetRemainPersonIds()
    {
        var remainIds = new List<int>();
        // Walks all four slots and keeps each person ID once, so slots 1, 2, 1, 2 yield two IDs.
        // Slots reassigned to the master contribute the master's ID.
        foreach (PhotonPlayer p in turnOwnerList)
        {
            PhotonPlayerProperty property = p.CreatePlayerProperty();
            if (!remainIds.Contains(property.PersonInfo.Id))
            {
                remainIds.Add(property.PersonInfo.Id);
            }
        }

        return remainIds;
    }

    /// <summary>
    /// 次のウエーブへ進む
    /// </summary>
    protected override void ClearInCurrentWave()
    {
        // Setting inWaveMoving before the base call halts the command queue during the wave
        // change; BeginPreemptiveEnemyTurn, ReadyToNextTurn or Clear reopen it.
        inWaveMoving = true;
        base.ClearInCurrentWave();
    }

    /// <summary>
    /// 次のウエーブ開始
    /// </summary>
    protected override void BeginPreemptiveEnemyTurn()
    {
        // Resets the disconnect flag, the wave flag and the lock, so the new wave starts with
        // fresh turn state and an open queue.
        turnOwnerDisconnected = false;
        inWaveMoving = false;
        rpcRunning = false;
        base.BeginPreemptiveEnemyTurn();   
    }

    #region RPC Send
    /// <summary>
    /// コマンドを全端末に送信する
    /// </summary>
    public void SendRPCCommand(RPCCmd cmd, object[] param = null)
    {
        // AllBuffered sends to every client including this one, and Photon keeps the call for
        // players who join later. The sender therefore applies its own input only when the command
        // comes back through the queue. cmd travels as a byte, so enum values are limited to 0 to
        // 255.
        photonView.RPC("RecieveRPCCommand", PhotonTargets.AllBuffered, (byte)cmd, param);
    }
    #endregion

    #region RPC Receive

    /// <summary>
    /// Receiving only enqueues; commands run later from Update, in arrival order and never inside
    /// another command.
    /// </summary>
    [PunRPC]
    protected void RecieveRPCCommand(byte cmd, object[] param)
    {
        RPCCommand command = new RPCCommand(cmd, param);
        rpcCmdQueue.Enqueue(command);
    }

    /// <summary>
    /// 通信の同期を図るためのフラグ
    /// </summary>
    private bool inWaveMoving = true;

    /// <summary>
    /// キュー内のコマンドを実行する
    /// </summary>
    protected void RunRPCCommand()
    {
        // A command still running, a wave transition or an empty queue each leave the queue
        // untouched until a later Update.
        if (rpcRunning)
        {
            return;
        }
        if (inWaveMoving)
        {
            return;
        }
        if(rpcCmdQueue.Count == 0)
        {
            return;
        }

        RPCCommand command = rpcCmdQueue.Dequeue();

        rpcRunning = true; // rpcの実行割り込みを防止するためのフラグ
        // Handlers that return straight away clear rpcRunning themselves. Handlers that start an
        // animation or sequence leave it set, and a later callback clears it, such as
        // OnPanelRotationFinish, OnMoveUnitToNextPanel, OnEnemyActionFinish,
        // OnCharacterActionAllEnd, OnSkillOptionFinish or ReadyToNextTurn.
        switch (command.cmd)
        {
            case RPCCmd.PanelSelect:
                PanelSelectRPC(command.data);
                break;

            case RPCCmd.PanelRotation:
                PanelRotationRPC(command.data);
                break;
            
            case RPCCmd.PanelMove:
                PanelMoveRPC(command.data);
                break;

            case RPCCmd.PanelMoveBack:
                PanelMoveBackRPC(command.data);
                break;

            case RPCCmd.ChainNormal:
                ChainNormalRPC(command.data);
                break;
            
            case RPCCmd.ChainManaburst:
                ChainManaburstRPC(command.data);
                break;

            case RPCCmd.StartAttack:
                StartAttackRPC(command.data);
                break;

            case RPCCmd.StartAttackAuto:
                StartAttackAutoRPC(command.data);
                break;

            case RPCCmd.InvokeEnemyAction:
                InvokeEnemyActionRPC(command.data);
                break;

            case RPCCmd.OnEnemyActionAllEnd:
                OnEnemyActionAllEndRPC(command.data);
                break;
            
            case RPCCmd.InvokeSkill:
                InvokeSkillRPC(command.data);
                break;

            case RPCCmd.InvokeManaburst:
                InvokeManaburstRPC(command.data);
                break;
            
            case RPCCmd.SetTargetEnemy:
                SetTargetEnemyRPC(command.data);
                break;

            case RPCCmd.NetTimerStart:
                NetTimerStartRPC();
                break;

            case RPCCmd.TurnOwnerTimeup:
                TurnOwnerTimeupRPC();
                break;

            case RPCCmd.TurnSkip:
                TurnSkipRPC();
                break;

            case RPCCmd.Clear:
                ClearRPC(command.data);
                break;

            case RPCCmd.ManaburstBonus:
                ManaburstBonusRPC(command.data);
                break;
            default:
                // An unnamed command value does nothing but still releases the lock, so the queue
                // doesn't stall.
                rpcRunning = false;
                break;
        }
    }

    /// <summary>
    /// 通信の実行割り込みを防止する
    /// </summary>
    private bool rpcRunning = false;
    #endregion

    /* PhotonRPC対応 */

    #region パネル選択
    protected override void PanelSelect(QuestPanel panel)
    {
        // Only the owner broadcasts a selection; the base selection then runs on every client from
        // PanelSelectRPC.
        if (isMyTurn) 
        {
            SendRPCCommand(RPCCmd.PanelSelect, new object[]{panel.IndexValue});
        }
    }

    private void PanelSelectRPC(object[] data)
    {
        // Panels travel as their IndexValue and are looked up again on each client. This relies on
        // every client seeding panel generation identically in Start.
        int panelIndex = (int)data[0];
        QuestPanel panel = panelCtrl.GetPanelFromIndex(panelIndex);

        base.PanelSelect(panel);
        rpcRunning = false;
    }
    #endregion

    #region パネル回転
    protected override void PanelRotation(QuestPanel panel)
    {
        // Pause is set on the sender and cleared when the command is replayed, so no further input
        // is taken while the rotation is in flight.
        Pause = true;
        if (isMyTurn) 
        {
            SendRPCCommand(RPCCmd.PanelRotation, new object[]{panel.IndexValue});
        }
    }

    private void PanelRotationRPC(object[] data)
    {
        int panelIndex = (int)data[0];
        QuestPanel panel = panelCtrl.GetPanelFromIndex(panelIndex);
        Pause = false;
        base.PanelRotation(panel);
    }

    protected override void OnPanelRotationFinish()
    {
        // Called through panelCtrl.RotationFinishHandler, registered in Start; the lock is
        // released before the base finish logic runs.
        rpcRunning = false;
        base.OnPanelRotationFinish();
    }
    #endregion

    #region ユニット追従
    protected override void MoveCharacter(QuestCharacterUnit unit, QuestPanelIndex toIndex)
    {
        // The owner's character moves with the input-time movement; other clients use the plain
        // move.
        if (isMyTurn)
            unitCtrl.MoveToPanelIndexByInput(unit, toIndex, QuestPuzzleCtrl.CharacterMovingTimeByInput);
        else
            unitCtrl.MoveToPanelIndex(unit, toIndex);
    }

    protected override void PanelMove(QuestPanel fromPanel, QuestPanel toPanel)
    {
        if (isMyTurn)
        {
            SendRPCCommand(RPCCmd.PanelMove, new object[] { fromPanel.IndexValue, toPanel.IndexValue });
        }
    }

    private void PanelMoveRPC(object[] data)
    {
        netTimer.OwnerPlaying();

        int fromIndex = (int)data[0];
        int toIndex = (int)data[1];

        QuestPanel fromPanel = panelCtrl.GetPanelFromIndex(fromIndex);
        QuestPanel toPanel = panelCtrl.GetPanelFromIndex(toIndex);

        base.PanelMove(fromPanel, toPanel);
        // こちら側ではブロックしない

        if (!isMyTurn)
        {
            // Watching clients hide the owner-only markers and disable their force-attack button
            // once the owner moves.
            QuestOperationUnitMarkerController.Instance.Hide();
            QuestArrowViewController.Instance.Hide();
            uiCtrl.DisableForceAttack();
        }
    }

    private void OnMoveUnitToNextPanel()
    {
        // Bound to unitCtrl.MoveToPanelHandlerForMulti in Initialize; the end of a character's
        // move releases the lock left set by PanelMoveRPC.
        rpcRunning = false;
    }
    #endregion

    #region パネル移動戻し
    protected override void PanelMoveBack(QuestPanel fromPanel, QuestPanel toPanel)
    {
        if (isMyTurn)
        {
            SendRPCCommand(RPCCmd.PanelMoveBack, new object[] { fromPanel.IndexValue, toPanel.IndexValue });
        }
    }

    private void PanelMoveBackRPC(object[] data)
    {
        netTimer.OwnerPlaying();

        int fromIndex = (int)data[0];
        int toIndex = (int)data[1];

        QuestPanel fromPanel = panelCtrl.GetPanelFromIndex(fromIndex);
        QuestPanel toPanel = panelCtrl.GetPanelFromIndex(toIndex);

        base.PanelMoveBack(fromPanel, toPanel);
        // 同様に、こちら側ではブロックしない
        if (!isMyTurn)
        {
            QuestArrowViewController.Instance.Hide();
        }
    }
    #endregion

    #region 通常連結
    protected override void ChainNormal(QuestPanel fromPanel, QuestPanel toPanel)
    {
        Pause = true;
        // Unlike select, move and skill, the chain is broadcast without an isMyTurn check.
        SendRPCCommand(RPCCmd.ChainNormal, new object[] { fromPanel.IndexValue, toPanel.IndexValue });
    }

    private void ChainNormalRPC(object[] data)
    {
        // Lifts the pause the sender set before the base chain runs.
        Pause = false;
        netTimer.OwnerPlaying();

        int fromIndex = (int)data[0];
        int toIndex = (int)data[1];

        QuestPanel fromPanel = panelCtrl.GetPanelFromIndex(fromIndex);
        QuestPanel toPanel = panelCtrl.GetPanelFromIndex(toIndex);

        base.ChainNormal(fromPanel, toPanel);
        rpcRunning = false;
    }
    #endregion

    #region 魔力爆発連携
    protected override void ChainManaburst(QuestPanel fromPanel, QuestPanel toPanel, List<QuestPanel> panels)
    {
        Pause = true;
        // The chained panel set is sent as an int array of IndexValues and rebuilt with GetPanel
        // on each client.
        int[] panelIds = panels.Select(p => p.IndexValue).ToArray();
        SendRPCCommand(RPCCmd.ChainManaburst, new object[] { fromPanel.IndexValue, toPanel.IndexValue, panelIds });
    }

    private void ChainManaburstRPC(object[] data)
    {
        Pause = false;
        netTimer.OwnerPlaying();

        int fromIndex = (int)data[0];
        int toIndex = (int)data[1];
        int[] panelIds = (int[])data[2];

        QuestPanel fromPanel = panelCtrl.GetPanelFromIndex(fromIndex);
        QuestPanel toPanel = panelCtrl.GetPanelFromIndex(toIndex);
        var panels = panelCtrl.GetPanel(panelIds);

        base.ChainManaburst(fromPanel, toPanel, panels);
        rpcRunning = false;
    }

    protected override void InitTrackingByChain(QuestCharacterUnit from, QuestCharacterUnit to)
    {
        // Only the destination unit starts tracking; from is not used.
        to.InitTraking();
    }
    #endregion

    #region 攻撃開始
    protected override void StartAttack()
    {
        Pause = true;
        // The local quest timer stops at once. netTimer.StartAttack starts the wait whose timeout,
        // OnStartAttackTimeup, lets the master kick an owner whose StartAttack never arrives.
        timerManager.TimerStop();
        isWaitingAttack = true;
        netTimer.StartAttack();
        // Sent by the owner, or by the master in place of an owner who disconnected this turn.
        if (isMyTurn || (turnOwnerDisconnected && photon.Myself.isMasterClient))
        {
            SendRPCCommand(RPCCmd.StartAttack);
        }
    }

    /// <summary>
    /// 攻撃開始中にキック
    /// </summary>
    private void OnStartAttackTimeup()
    {
        if (photon.Myself.isMasterClient && isWaitingAttack)
        {    
            // Only the master kicks, and only if the attack still hasn't been replayed.
            PhotonNetwork.KillPlayer(turnOwner);
            this.netTimer.Stop();
        }
    }

    private void StartAttackRPC(object[] data)
    {
        // InTurn and isWaitingAttack drop on every client as the attack begins.
        InTurn = false;
        isWaitingAttack = false;
        this.netTimer.Stop();
        base.StartAttack();
    }
    #endregion

    #region 攻撃開始（自動）
    protected override void StartAttackAuto()
    {
        Pause = true;
        timerManager.TimerStop();
        isWaitingAttack = true;
        if (isMyTurn || (turnOwnerDisconnected && photon.Myself.isMasterClient))
        {
            // The auto-attack percent plus the damage buff is computed once on the sender, so
            // every client applies the same number. For example, a percent of 80 and a buff of 20
            // travel as 100.
            SendRPCCommand(RPCCmd.StartAttackAuto, new object[] {
                AutoAttackPercent
                + QuestDamageManager.Instance.AutoPlayAttackMagnifyBuff });
        }
    }

    private void StartAttackAutoRPC(object[] data)
    {
        this.netTimer.Stop();
        // isMovedFromTurnStart keeps IsAutoAttack false for the rest of the turn, so auto attack
        // can't trigger again.
        isMovedFromTurnStart = true;
        InTurn = false;
        isWaitingAttack = false;
        base.StartAttackAuto((int)data[0]);
    }
    #endregion

    protected override void OnCharacterActionAllEnd()
    {
        base.OnCharacterActionAllEnd();
        // Releases the lock after the base end-of-action logic, so the next queued command can
        // run.
        rpcRunning = false;
    }

    #region 敵キャラクター行動
    protected override void InvokeEnemyAction(QuestEnemyUnit enemy, QuestEnemyAction action, List<QuestCharacterUnit> target, List<QuestPanel> panels, List<bool> stateChangeFlags)
    {
        // マスターと違う端末では動かさない
        if (!photon.Myself.isMasterClient)
            return;
        // Objects become indices the receiver can resolve: the enemy's position in Enemies, the
        // action index from the enemy, character slot indices and panel IndexValues. Because
        // non-masters return early, the base enemy logic runs on each client only from the RPC.
        int enemyIndex = enemyCtrl.Enemies.IndexOf(enemy);
        int actionIndex = enemy.GetActionIndex(action);
        int[] targetIndeies = new int[target.Count];
        for (int i = 0; i < target.Count; ++i)
        {
            targetIndeies[i] = unitCtrl.CharacterUnits.IndexOf(target[i]);
        }
        int[] panelIndecies = new int[panels.Count];
        for (int i = 0; i < panels.Count; ++i)
        {
            panelIndecies[i] = panels[i].IndexValue;
        }

        SendRPCCommand(RPCCmd.InvokeEnemyAction, new object[] {
            enemyIndex, actionIndex, targetIndeies, panelIndecies, stateChangeFlags.ToArray() });
    }

    private void InvokeEnemyActionRPC(object[] data)
    {
        int enemyIndex = (int)data[0];
        int actionIndex = (int)data[1];
        int[] targetIndecies = (int[])data[2];
        int[] panelIndecis = (int[])data[3];
        bool[] stateChangeFlags = (bool[])data[4];

        // Out-of-range indices drop the command and release the lock instead of indexing past the
        // list.
        if (!IsIndexInRange(enemyIndex, enemyCtrl.Enemies))
        {
            rpcRunning = false;
            return;
        }
        QuestEnemyUnit enemy = enemyCtrl.Enemies[enemyIndex];
        if (!IsIndexInRange(actionIndex, enemy.Data.RestActions))
        {
            rpcRunning = false;
            return;
        }
        // The action index is resolved against RestActions on the receiving client.
        QuestEnemyAction action = enemy.Data.RestActions[actionIndex];
        base.InvokeEnemyAction(
            enemy, action,
            unitCtrl.GetCharacter(targetIndecies),
            panelCtrl.GetPanel(panelIndecis),
            new List<bool>(stateChangeFlags));
    }

    private void OnEnemyActionFinish()
    {
        // Bound to enemyCtrl.ActionFinishHandler in Start; marks the end of a replayed enemy
        // action.
        rpcRunning = false;
    }

    /// <summary>
    /// 受信したインデックスがリストの範囲内か判定
    /// </summary>
    private static bool IsIndexInRange<T>(int index, IEnumerable<T> items)
    {
        // Accepts 0 up to Count()-1. With three enemies, 2 passes while 3 and -1 fail; -1 is what
        // IndexOf returns for an item not in the list.
        return items != null && index >= 0 && index < items.Count();
    }
    #endregion

    #region 敵の全行動終了
    protected override void OnEnemyActionAllEnd()
    {
        // Only the master reports the end of enemy actions, so the base handler runs once per
        // client, from the queue.
        if (photon.Myself.isMasterClient)
        {
            SendRPCCommand(RPCCmd.OnEnemyActionAllEnd);
        }
    }

    private void OnEnemyActionAllEndRPC(object[] data)
    {
        base.OnEnemyActionAllEnd();
    }
    #endregion

    #region スキル発動
    protected override void InvokeSkill(QuestCharacterUnit unit, List<QuestEnemyUnit> targets)
    {
        if (isMyTurn)
        {
            Pause = true;
            // Sends the caster's slot in CharacterUnits and each target's position in Enemies.
            int unitIndex = unitCtrl.CharacterUnits.IndexOf(unit);
            int[] targetIndeies = new int[targets.Count];
            for (int i = 0; i < targets.Count; ++i)
            {
                targetIndeies[i] = enemyCtrl.Enemies.IndexOf(targets[i]);
            }
            SendRPCCommand(RPCCmd.InvokeSkill, new object[] { unitIndex, targetIndeies });
        }
    }

    private void InvokeSkillRPC(object[] data)
    {
        int unitIndex = (int)data[0];
        int[] targetIndeies = (int[])data[1];
        if (!IsIndexInRange(unitIndex, unitCtrl.CharacterUnits))
        {
            rpcRunning = false;
            return;
        }
        // The network timer stops and InTurn drops while the skill plays; the lock stays set until
        // OnSkillOptionFinish.
        this.netTimer.Stop();
        InTurn = false;
        QuestCharacterUnit unit = unitCtrl.CharacterUnits[unitIndex];
        List<QuestEnemyUnit> targets = enemyCtrl.GetEnemyByIndeies(targetIndeies);

        base.InvokeSkill(unit, targets);
    }

    public override void OnSkillOptionFinish()
    {
        base.OnSkillOptionFinish();
        rpcRunning = false;

        // If the skill cleared the wave, the turn isn't resumed and no timer restarts.
        if (enemyCtrl.IsAllDeadCurrentWave)
            return;

        // Otherwise the same owner keeps the turn and the network timer starts again.
        InTurn = true;
        NetTimerStart();
    }
    #endregion

    #region 魔力爆発発動
    protected override void InvokeManaburst(List<QuestPanel> panels)
    {
        if (isMyTurn)
        {
            int[] panelIds = panels.Select(p => p.IndexValue).ToArray();
            SendRPCCommand(RPCCmd.InvokeManaburst, new object[] { panelIds });
        }
    }

    private void InvokeManaburstRPC(object[] data)
    {
        int[] panelIds = (int[])data[0];
        var panels = panelCtrl.GetPanel(panelIds);
        base.InvokeManaburst(panels);
        rpcRunning = false;
    }
    #endregion

    #region 敵ターゲット選択
    public override void SetTargetEnemy(QuestEnemyUnit target)
    {
        // IndexOf gives -1 for an enemy not in the list, and receivers drop that through
        // IsIndexInRange.
        if (isMyTurn && CanTargetEnemy)
        {
            SendRPCCommand(RPCCmd.SetTargetEnemy, new object[] { enemyCtrl.Enemies.IndexOf(target) });
        }
    }

    private void SetTargetEnemyRPC(object[] data)
    {
        int enemyIndex = (int)data[0];
        if (!IsIndexInRange(enemyIndex, enemyCtrl.Enemies))
        {
            rpcRunning = false;
            return;
        }
        QuestEnemyUnit target = enemyCtrl.Enemies[enemyIndex];
        base.SetTargetEnemy(target);
        rpcRunning = false;
    }
    #endregion

    #region プレイヤー発言RPC
    public void ShowChatMessage(string text, bool isIncrementManaburstValue)
    {
        // Chat bypasses the command queue: it is a direct buffered RPC carrying the sender's ID.
        photonView.RPC("ShowChatMessageRPC", PhotonTargets.AllBuffered,
            PhotonService.Instance.Myself.ID,
            text,
            isIncrementManaburstValue);
    }

    [PunRPC]
    private void ShowChatMessageRPC(int ownerId, string text, bool isIncrementManaburstValue)
    {
        uiCtrl.ShowChatMessage(ownerId, text);

        // Every client runs this, but only the turn owner's client sends the bonus. One message
        // therefore adds MultiChatToManaburstValue once, through the ordered queue, whoever
        // chatted.
        if (isMyTurn && isIncrementManaburstValue)
        {
            // チャットによる魔力爆発値の加算
            float param = QuestConstantManager.Instance.MultiChatToManaburstValue;
            SendRPCCommand(RPCCmd.ManaburstBonus, new object[]{param});
        }
    }

    private void ManaburstBonusRPC(object[] data)
    {
        float param = (float)data[0];
        // Adds the bonus to the current manaburst value.
        QuestChainManager.Instance.SetManaburst(QuestChainManager.Instance.ManaburstValue + param);
        rpcRunning = false;
    }
    #endregion

    #region クリア演出
    public override void Clear(Action handler)
    {
        // Reopens the queue so the Clear command can be taken from it.
        inWaveMoving = false;
        if(PhotonService.Instance.Myself.isMasterClient)
        {
            // Only the master sends the remaining person IDs; every client, the master included,
            // gets them back through ClearRPC.
            var removeIdList = GetRemainPersonIds();
            SendRPCCommand(RPCCmd.Clear, new object[] { removeIdList.ToArray() });
        }

        StartCoroutine(ObserveClearRpcRoutine(handler));
    }

    private IEnumerator ObserveClearRpcRoutine(Action handler)
    {
        // ClearedPersonIds is null until ClearRPC sets it, so scoring, victory and the clear music
        // wait, frame by frame, until the IDs arrive.
        while (ClearedPersonIds == null)
        {
            yield return null;
        }
        QuestScoreManager.Instance.HpRemain(unitCtrl.HpRemain);
        QuestScoreManager.Instance.CalculateScore();
        UnitCtrl.RefreshStatus();
        UICtrl.Victory(false);
        QuestSoundManager.Instance.PlayClearBgm();
        if (handler != null)
            handler();
    }

    private void ClearRPC(object[] data)
    {
        int[] ids = (int[])data[0];
        // Leaves rpcRunning set, so no queued command runs after the clear.
        ClearedPersonIds = new List<int>(ids);
    }
    #endregion

    #region ターン状態管理
    private void NetTimerStart()
    {
        // Every client enters the waiting phase, and only the owner sends NetTimerStart. If it
        // doesn't arrive in time, OnTimerStartTimeup lets the master kick the owner.
        this.netTimer.WaitingTurnStart();
        if(isMyTurn)
        SendRPCCommand(RPCCmd.NetTimerStart, null);
    }

    private void NetTimerStartRPC()
    {
        // The turn timer starts when the owner's command is replayed, so all clients start it at
        // the same queue position.
        this.netTimer.TurnStart();
        rpcRunning = false;
    }

    private void OnTimerStartTimeup()
    {
        if(photon.Myself.isMasterClient)
        {
            PhotonNetwork.KillPlayer(turnOwner);
            this.netTimer.Stop();
        }
    }

    /// <summary>
    /// The owner reports its own timeout. TurnOwnerTimeupRPC then calls TurnSkip, which only the
    /// master sends, so a timeout takes two trips through the queue.
    /// </summary>
    private void OnOwnerTimeup()
    {
        if(isMyTurn)
        {
            SendRPCCommand(RPCCmd.TurnOwnerTimeup, null);
        }
    }
    private void TurnOwnerTimeupRPC()
    {
        TurnSkip();
        rpcRunning = false;
    }

    /// <summary>
    /// Master-side kick for the master wait timeout of the network timer.
    /// </summary>
    private void OnMasterWaitTimeup()
    {
        if (photon.Myself.isMasterClient)
        {
            PhotonNetwork.KillPlayer(turnOwner);
            this.netTimer.Stop();
        }
    }

    /// <summary>
    /// Any client may call this, but only the master broadcasts, so a skip is applied once.
    /// </summary>
    private void TurnSkip()
    {
        if (photon.Myself.isMasterClient)
        {
            SendRPCCommand(RPCCmd.TurnSkip, null);
        }
    }
    private void TurnSkipRPC()
    {
        // Ends the turn on every client: timer stopped, input paused, dialogs closed, turn state
        // reset, and isMovedFromTurnStart set so auto attack can't start, before
        // CharacterActionEnd moves to the next step.
        this.netTimer.Stop();
        Pause = true;
        InTurn = false;
        QuestOperationUnitMarkerController.Instance.Hide();
        QuestArrowViewController.Instance.Hide();
        QuestUISkillConfirmDialog.Close();
        ResetTurnInfo();
        isMovedFromTurnStart = true;
        CharacterActionEnd();
        rpcRunning = false;
    }
    #endregion

    #region 自動/手動

    public void OnChangeAuto(bool isEnable)
    {
        photonView.RPC("OnChangeAutoRPC", PhotonTargets.AllBuffered,
            PhotonService.Instance.Myself.ID,
            isEnable);
    }

    [PunRPC]
    private void OnChangeAutoRPC(int ownerId, bool isEnable)
    {
        // Only the sender's own client changes its isAutoAttack. Every client records the state
        // per player for the UI and for the master check in Initialize.
        if (ownerId == PhotonService.Instance.Myself.ID)
        {
            isAutoAttack = isEnable;
        }
        autoStatusList[ownerId] = isEnable;

        uiCtrl.SetAutoUI(turnOwnerList);
        // Turning auto on during one's own turn, before any move, starts the auto attack at once.
        if (IsAutoAttack)
            StartAttackAuto();
    }
    #endregion

    #region 他プレイヤー操作対応処理
    /// <summary>
    /// Effects and move checks tied to local input run only on the owner's client.
    /// </summary>
    protected override void PanelPopScale(QuestPanel panel)
    {
        if (isMyTurn)
        {
            base.PanelPopScale(panel);
        }
    }

    protected override void ViewOnUnitTypeEffect(QuestCharacterUnit unit)
    {
        if (isMyTurn)
        {
            base.ViewOnUnitTypeEffect(unit);
        }
    }

    /// <summary>
    /// 自分のターンの時のみ移動可能パネルを確認する
    /// </summary>
    protected override void MovePanelExistCheck()
    {
        if (isMyTurn)
        {
            base.MovePanelExistCheck();
        }
    }
    #endregion
    /// <summary>
    /// 切断時は操作とコマンド実行を止める
    /// </summary>
    private void OnDisconnectedFromPhoton()
    {
        // Pause stops input, and setting rpcRunning keeps RunRPCCommand from taking anything more
        // from the queue.
        Pause = true;
        rpcRunning = true;
    }
    public override void Initialize(QuestStageStartInfo startInfo, List<QuestCharacterUnit> party, List<List<QuestEnemyUnit>> enemies, int maxWave)
    {
        base.Initialize(startInfo,party, enemies, maxWave);
        uiCtrl.SetAutoButtonChangeEvent((bool state) =>
        {
            OnChangeAuto(state);
        });
        // On non-master clients the auto button is allowed only while the master has auto on. A
        // toast appears when both this player and the master have it off.
        if (PhotonService.Instance.Myself.ID != PhotonNetwork.masterClient.ID)
        {
            uiCtrl.SetAutoButtonJudgedMethod(() =>
            {
                bool masterCliantIsAutoAttack = autoStatusList[PhotonNetwork.masterClient.ID];
                if (isAutoAttack == false && masterCliantIsAutoAttack == false)
                {
                    Toast.Open(Localizer.Translate(DictionaryKeys.Quest.MultiNotUseAutoAttack));
                }
                return masterCliantIsAutoAttack;
            });
        }

        // uiCtrl is re-read as the QuestMultiUICtrl component after the button callbacks are set.
        uiCtrl = uiCtrl.GetComponent<QuestMultiUICtrl>() as QuestMultiUICtrl;

        uiCtrl.SetThumbnailPlayerNumbers(InitialTurnOwnerList);
        // The first owner is set here, so isMyTurn is valid before the first ReadyToNextTurn.
        turnOwner = CalcTurnOwner();

        // キャラクター移動終了 => コマンド実行再開
        var unitCtrl = this.unitCtrl;
        // The end of a move releases the command lock after PanelMoveRPC.
        unitCtrl.MoveToPanelHandlerForMulti += OnMoveUnitToNextPanel;
    }

    public override void InvokeAutoSkill(List<QuestCharacterUnit> party, List<Peldaria.QuestBoost> boosts)
    {
        // Auto skills go to the multiplayer controller together with the turn owner list.
        QuestMultiCharacterAutoSkillCtrl.Instance.InvokeAutoSkill(party, boosts, turnOwnerList);
    }

    private void Start()
    {
        photon = PhotonService.Instance;
        photonView = this.gameObject.GetComponent<PhotonView>();

        chainEffectManager = new QuestChainEffectManager(unitCtrl, uiCtrl);

        // Input starts paused and out of turn until the first ReadyToNextTurn.
        this.Pause = true;
        InTurn = false;

        uiCtrl.SetForceAttackEvent(() =>
        {
            // The force-attack button goes through StartAttack, so it is broadcast like any other
            // attack.
            StartAttack();
        });
        uiCtrl.DisableForceAttack();

        string roomName = photon.CurrentRoom.name;

        // The room name is read as three 7-character hex numbers at offsets 0, 7 and 14, so it
        // needs at least 21 hex characters; for example, "00000FF" parses to 255, and 7 hex digits
        // always fit an int. All clients share the room name, so they derive the same seeds and
        // build the same panels and units, which the index-based commands rely on.
        int seed1 = Int32.Parse(roomName.Substring(0,7), System.Globalization.NumberStyles.HexNumber);
        int seed2 = Int32.Parse(roomName.Substring(7,7), System.Globalization.NumberStyles.HexNumber);
        int seed3 = Int32.Parse(roomName.Substring(14,7), System.Globalization.NumberStyles.HexNumber);
        QuestPanelUtil.SetRandomSeed(seed1, seed3);
        QuestUnitData.SetRandomSeed(seed2);


        // Finish handlers that release the command lock.
        panelCtrl.RotationFinishHandler += OnPanelRotationFinish;
        enemyCtrl.ActionFinishHandler += OnEnemyActionFinish;

        // Timer callbacks: on the master, the start, wait and attack timeouts kick the owner; on
        // the owner's client, the owner timeout starts a turn skip.
        netTimer = QuestMultiNetworkTimer.Create();
        netTimer.TurnStartTimeupHandler = OnTimerStartTimeup;
        netTimer.OwnerTimeupHandler = OnOwnerTimeup;
        netTimer.MasterWaitTimeupHandler = OnMasterWaitTimeup;
        netTimer.StartAttackTimeupHandler = OnStartAttackTimeup;
    }

    protected void Update()
    {
        // The queue runs first each frame on every client. Then the master drives the enemy turn,
        // or the owner's client runs the base input update; other clients only replay commands.
        RunRPCCommand();
        if (this.isEnemyTurn && photon.Myself.isMasterClient)
        {
            UpdateEnemyTurn();
        }
        else if (isMyTurn)
        {
            base.Update();
        }
    }
}
