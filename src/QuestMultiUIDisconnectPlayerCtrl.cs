/*
 * Shows a slide-down popup naming each player who has left the room, one at a time. Activate
 * queues initial players who are already gone, then listens for disconnects. Each entry runs a
 * chain of ShowNext, a move in, WaitAndHide, a move out and ShowNext again, until the queue is
 * empty. isDisplaying marks a running chain, so new disconnects are only queued while one is
 * active.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// ルーム内で退出したプレイヤーを表示するコンポーネント
/// </summary>
public class QuestMultiUIDisconnectPlayerCtrl : MonoBehaviour {

	/// <summary>
	/// 数値とプレイヤー名のペア
	/// </summary>
	private class PlayerInfo {
		public PlayerInfo(int number, string name) {
			this.number = number;
			this.name = name;
		}

		public int number { get; private set; }
		public string name { get; private set; }
	}

	/// <summary>
	/// 表示するプレイヤー情報のキュー
	/// </summary>
	private Queue<PlayerInfo> infoQueue = new Queue<PlayerInfo>();

	/// <summary>
	/// ポップアップを隠したときの位置
	/// </summary>
	private readonly static Vector3 hiddenPos = new Vector3(0, 56, 0);

	/// <summary>
	/// ポップアップを表示したときの位置
	/// </summary>
	private readonly static Vector3 visiblePos = new Vector3(0, -54, 0);

	/// <summary>
	/// ポップアップの移動にかかる時間
	/// </summary>
	private readonly static float animationTime = 0.3f;

	/// <summary>
	/// ポップアップで退場メッセージを表示しはじめて
	/// 消し始めるまでの時間
	/// </summary>
	private readonly static float delayTime = 2.0f;

	/// <summary>
	/// 連続して表示したときにまとめて上がっていくのを待つ
	/// </summary>
	private bool isDisplaying = false;

	/// <summary>
	/// 表示タイミングを取るためのクエストシーンコントローラへの参照
	/// </summary>
	[SerializeField]
	private QuestMultiSceneCtrl sceneCtrl;

	/// <summary>
	/// プレイヤーNoを知るための参照
	/// </summary>
	[SerializeField]
	private QuestMultiPuzzleCtrl puzzleCtrl;

	/// <summary>
	/// 退場したプレイヤーのプレイヤーNo
	/// </summary>
	[SerializeField]
	private UILabel number;

	/// <summary>
	/// 退場したプレイヤーの名前
	/// </summary>
	[SerializeField]
	private UILabel name;

	private void Awake() {
		isDisplaying = false;
	}

	/// <summary>
	/// 初期プレイヤーのうち、途中で退場したプレイヤーを
	/// ポップアップ表示するキューに入れて、その表示を開始する
	/// </summary>
	/// <param name="initialPlayers">初期プレイヤー</param>
	public void Activate(PhotonPlayer[] initialPlayers) {
		// Initial players are compared to current room members by ID, and any initial player no
		// longer present is queued.
		var playerIDs = PhotonService.Instance.PlayersInRoom.Select(p => p.ID);
		foreach (var player in initialPlayers) {
			if (!playerIDs.Contains(player.ID)) {
				Enqueue(player);
			}
		}
		PhotonService.Instance.OnPhotonPlayerDisconnectedEvent +=
			new Action<PhotonPlayer>(PlayerDisconnected);
		ShowNext();
	}

	private void OnDisable() {
		// A fresh delegate for the same method removes the one added in Activate, since delegates
		// compare by target and method.
		PhotonService.Instance.OnPhotonPlayerDisconnectedEvent -=
			new Action<PhotonPlayer>(PlayerDisconnected);
	}

	/// <summary>
	/// プレイヤーが退場したとき、そのプレイヤーを
	/// ポップアップ表示するキューに入れて、伝えるものが表示中でなければその表示を開始する
	/// </summary>
	/// <param name="otherPlayer">Other player.</param>
	private void PlayerDisconnected(PhotonPlayer otherPlayer) {
		Enqueue(otherPlayer);
		// While a chain runs, the new entry just waits in the queue, and the chain picks it up at
		// its next ShowNext.
		if (!isDisplaying) {
			ShowNext();
		}
	}

	/// <summary>
	/// ポップアップ表示するキューに入れる
	/// </summary>
	/// <param name="player">Player.</param>
	private void Enqueue(PhotonPlayer player) {
		var number = puzzleCtrl.GetPlayerNumber(player);
		var name = player.name;
		infoQueue.Enqueue(new PlayerInfo(number, name));
	}

	/// <summary>
	/// キューに入ったプレイヤーをポップアップ表示する
	/// </summary>
	private void ShowNext() {
		// The chain also stops, leaving entries queued, when the scene reports the room inactive;
		// it restarts on the next disconnect.
		if (infoQueue.Count > 0 && sceneCtrl.IsRoomActive) {
			isDisplaying = true;
			var info = infoQueue.Dequeue();
			// Player number 2 is shown as "2P".
			number.text = info.number.ToString() + "P";
			name.text = info.name;
			TransitionManager.Instance.MoveTo(this.gameObject, visiblePos, animationTime, WaitAndHide);
		} else {
			isDisplaying = false;
		}
	}

	/// <summary>
	/// 規定の時間表示した後、ポップアップを隠して、
	/// プレイヤーがいればまた表示する
	/// </summary>
	public void WaitAndHide() {
		// Each popup takes about 2.6 seconds: 0.3 to slide in, 2.0 shown and 0.3 to slide out.
		TimeManager.Instance.Add(delayTime, () =>
			TransitionManager.Instance.MoveTo(this.gameObject, hiddenPos, animationTime, ShowNext)
		);
	}
}
