/*
 * Polls the lobby for the room list on a main-thread coroutine, once a second, and puts each
 * accepted result on the command queue as an event. Start resets the state and posts Update, and
 * Stop clears running so the loop ends at its next check. A new request goes out only after the
 * previous callback has set hasApiRespond, so at most one request is in flight. SetFilter must
 * have been called before the first request, because Update clones the filter. Merge keeps earlier
 * rooms in their previous order, so the reported list stays stable between updates.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace WSNet
{
	/// <summary>
	/// Photonだと一つのルームの更新が終わったら次の更新を行う、というのを繰り返す方式
	/// でもこれだと、あたらしく生成された部屋があっても、プレイヤーがリストを再度タップするまで更新されないので、
	/// ここでは
	/// 「LobbyListGameを呼び続ける。部屋に変化があったときにそれを報告する。」
	/// ようにした
	/// </summary>
	internal class RoomListUpdater {
		/// <summary>
		/// Extra rooms requested beyond the filter's MaxRooms: a limit of 20 sends 30.
		/// </summary>
		private const int NumRedundantRooms = 10;
		private const byte GameListParameter = 222;
		private const byte UpdateRoomListEvent = 230;
		private MessageQueue commandQueue;
		private LobbyOperator lobbyOperator;

		private bool hasApiRespond;
		private object lockObj;
		private RoomFilter filter;
		private bool filterChanged;
		//前回の対戦表。ちょっとでもクライアント側の処理を省くためにキャッシュを持っているが、メモリリークに注意
		private Hashtable prevRooms;
		private bool running;

		public RoomListUpdater(NetworkingPeer networkingPeer, MessageQueue commandQueue, string lobbyBaseUrl){
			this.commandQueue = commandQueue;
			this.lobbyOperator = new LobbyOperator(networkingPeer, lobbyBaseUrl);
			this.lockObj = new object();
		}

		public void SetFilter(RoomFilter filter){
			lock (this.lockObj) {
				this.filter = filter;
				this.filterChanged = true;
			}
		}

		public void Start(){
			lock (this.lockObj) {
				if (!this.running) {
					this.running = true;
					// Setting hasApiRespond lets the first tick send a request at once, and a null
					// prevRooms makes Merge publish the first response unchanged.
					this.hasApiRespond = true;
					this.prevRooms = null;
					this.filterChanged = false;

					Jackpot.MainThreadDispatcher.Post(this.Update());
				}
			}
		}

		public void Stop(){
			lock (this.lockObj) {
				this.running = false;
			}
		}

		private IEnumerator Update(){
			while (this.running){
				if (this.hasApiRespond){
					this.hasApiRespond = false;
					RoomFilter filter;
					lock(this.lockObj){
						filter = this.filter.Clone();
					}
					// Only the clone is enlarged, so the stored filter does not grow with every
					// request.
					filter.MaxRooms += NumRedundantRooms;

					lobbyOperator.ListGame(filter, msg => {
						Hashtable nowRooms = (Hashtable)msg.Parameters[GameListParameter];
						lock(this.lockObj){
							if(!this.filterChanged){//フィルターが途中で変わっていたらそのレスポンスは捨てる
								Hashtable merged = Merge(nowRooms, this.prevRooms);
								Message eventMsg = Message.NewEvent(UpdateRoomListEvent, new Dictionary<byte, object>(){{GameListParameter, merged}});
								this.commandQueue.Enqueue(eventMsg);
								this.prevRooms = merged;
							}
							// The flag is cleared in both branches, so only the response to the
							// request in flight when SetFilter ran is dropped; the next request
							// uses the new filter.
							this.filterChanged = false;
							// This lets the next one-second tick send another request.
							this.hasApiRespond = true;
						}
					});
				}
				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// nowとprevはキーが部屋名で値はCIのキー名がキーになっている辞書（SimpleJsonでのデフォルト）
		/// </summary>
		private static Hashtable Merge(Hashtable nowRooms, Hashtable prevRooms){
			// With no earlier list, the current rooms are returned as they are.
			if (prevRooms == null) {
				return nowRooms;
			}

			Dictionary<string, bool> nowRoomNames = new Dictionary<string, bool>();
			foreach (string roomName in nowRooms.Keys) {
				nowRoomNames[roomName] = true;
			}

			Dictionary<string, bool> prevRoomNames = new Dictionary<string, bool>();
			foreach (string roomName in prevRooms.Keys) {
				prevRoomNames[roomName] = true;
			}

			Dictionary<string, Hashtable> deleted = new Dictionary<string, Hashtable>();
			foreach (string roomName in prevRoomNames.Keys) {
				if (!nowRoomNames.ContainsKey(roomName)) {
					deleted[roomName] = (Hashtable)prevRooms[roomName];
				}
			}

			Dictionary<string, Hashtable> added = new Dictionary<string, Hashtable>();
			foreach (string roomName in nowRoomNames.Keys) {
				if (!prevRoomNames.ContainsKey(roomName)) {
					added[roomName] = (Hashtable)nowRooms[roomName];
				}
			}

			List<string> addedRoomNames = new List<string>();
			foreach (string roomName in added.Keys) {
				addedRoomNames.Add(roomName);
			}

			// The loop walks the previous rooms in order. A surviving room stays in place with its
			// fresh data from nowRooms, and each deleted room's place goes to the next added room.
			// Example: previous A, B, C and current A, C, D, E: B is gone, so D takes its place,
			// giving A, D, C, and E is appended below.
			Hashtable merged = new Hashtable();
			foreach (string roomName in prevRoomNames.Keys) {
				if (deleted.ContainsKey(roomName)) {
					if(addedRoomNames.Count > 0){
						string addedRoomName = addedRoomNames[0];
						merged[addedRoomName] = added[addedRoomName];
						addedRoomNames.RemoveAt(0);
					}
				} else {
					merged[roomName] = nowRooms[roomName];
				}
			}
			foreach(string addedRoomName in addedRoomNames){
				merged[addedRoomName] = added[addedRoomName];//上でaddedRoomNamesから削除されたもの以外を追加
			}
			return merged;
		}
	}
}
