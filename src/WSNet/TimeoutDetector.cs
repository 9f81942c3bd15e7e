/*
 * Calls onTimeout when a WebSocket has received nothing for longer than ReceiveTimeout
 * milliseconds, checking once a second on a System.Threading.Timer. Start creates the timer only
 * when none exists, and Stop disposes it so that a later Start can create a new one.
 */
using System;
using System.Threading;
using WebSocketSharp;

namespace WSNet
{
	/// <summary>
	/// Photon実装の引き写し
	/// </summary>
	internal class TimeoutDetector {
		/// <summary>
		/// One check over the limit is enough to trigger the callback.
		/// </summary>
		private const int CountForDeadConnection = 1;
		private Timer timer;
		private TimerCallback timerCallback;
		private object lockObj;
		private int deadCounter;
		private Action onTimeout;
		private int _receiveTimeout = 7000;//Photon実装通り。

		public TimeoutDetector(Action onTimeout){
			this.onTimeout = onTimeout;
			this.lockObj = new object();
		}

		public int ReceiveTimeout {
			get {
				return this._receiveTimeout;
			}
			set {
				this._receiveTimeout = value;
			}
		}

		public void Start(WebSocket ws){
			lock (this.lockObj) {
				if (this.timer == null) {
					this.timerCallback = new TimerCallback(Detect);
					this.timer = new Timer(this.timerCallback, ws, 0, 1000);
					this.deadCounter = 0;//初期化忘れないように
				}
			}
		}

		public void Stop(){
			lock (this.lockObj) {
				if (this.timer != null) {
					this.timer.Dispose();
				}
				this.timer = null;
				this.timerCallback = null;
			}
		}

		private void Detect(object param){
			WebSocket ws = (WebSocket)param;
			// Example: with the 7000 ms limit, 7500 ms since the last receive raises the counter
			// to 1, which meets CountForDeadConnection and calls onTimeout.
			if (ws.SinceLastReceiveMS <= this._receiveTimeout) {
				this.deadCounter = 0;
			} else {
				this.deadCounter++;
			}
			if (this.deadCounter >= CountForDeadConnection) {
				this.onTimeout();
				this.deadCounter = 0;//初期化忘れないように
			}
		}
	}
}
