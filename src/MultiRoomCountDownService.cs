/*
 * Runs a per-second countdown on a temporary GameObject of its own, created by StartCountDown.
 * Each second it reports the remaining seconds through the supplied callback, and it ends early
 * once the room's start type becomes Start. When the count ends it reports zero, destroys its
 * object and calls the finish action. If the room's player count changes during an edit of the
 * player list, it ends the same way but calls the failure action. Stop ends the countdown and
 * replaces both actions with empty ones.
 */
using System;
using System.Collections;
using Jackpot;
using Jackpot.Messaging;
using Jalvezo.Common;
using Jalvezo.Utils;
using SystemDebug = System.Diagnostics.Debug;
using UnityEngine;

public class MultiRoomCountDownService : MonoBehaviour
{
    /// <summary>
    /// Player count taken at the start, compared against the list on each edit event.
    /// </summary>
    int playerCount;
    MultiRoomCommand roomCmd;
    IEnumerator countDownRoutine;
    bool isTimeup;
    Action<int> updateRemainSec;
    Action onFinish;
    Action onFailed;

    public static MultiRoomCountDownService StartCountDown(int remainSec, MultiRoomViewModel roomVM, MultiRoomCommand roomCmd, Action<int> updateRemainSec, Action onFinish, Action onFailed)
    {
        var obj = new GameObject("CountDownService");
        var self = obj.AddComponent<MultiRoomCountDownService>();
        self.Execute(remainSec, roomVM, roomCmd, updateRemainSec, onFinish, onFailed);
        return self;
    }

    public void Stop()
    {
        Timeup();
        onFinish = () => { };
        onFailed = () => { };
    }

    void Execute(int remainSec, MultiRoomViewModel roomVM, MultiRoomCommand roomCmd, Action<int> updateRemainSec, Action onFinish, Action onFailed)
    { 
        playerCount = roomVM.Room.Players.Count;
        this.roomCmd = roomCmd;
        this.updateRemainSec = updateRemainSec;
        this.onFinish = onFinish;
        this.onFailed = onFailed;

        roomVM.BindPlayers(OnChangedPlayers);
        countDownRoutine = CreateCountDownRoutine(remainSec);
        StartCoroutine(countDownRoutine);
    }

    IEnumerator CreateCountDownRoutine(int remainSec)
    {
        // A count of 5 reports 5, 4, 3, 2, 1 one second apart, then Timeup reports 0.
        while(remainSec != 0) {
            updateRemainSec(remainSec);

            if (roomCmd.GetStartType() == QuestMultiRoom.StartType.Start) {
                break;
            }

            yield return new WaitForSeconds(1f);
            remainSec--;
        }

        Timeup();
        onFinish();
    }

    void Timeup()
    {
        isTimeup = true;
        updateRemainSec(0);
        StopCoroutine(countDownRoutine);
        Destroy(gameObject);
    }

    void OnChangedPlayers(object sender, Jackpot.ListChangedEventArgs<MultiRoomPlayer> e)
    {
        // Ignores events after the countdown has ended, and any list change that is not an edit.
        if (isTimeup || !e.KindIsAnyOf(ListChangedEventKind.Edit)) {
            return;
        }

        var players = sender as Jackpot.BindableList<MultiRoomPlayer>;

        //プレイヤーの離脱になるので、エラーにする
        if (playerCount != players.Count) {
            Timeup();
            onFailed();
        }
    }
}
