namespace Jalvezo.Common {
	/// <summary>
	/// タッチ受信オブジェクトクラス
	/// </summary>
	public interface ITouchUpReceiver {
		/// <summary>
		/// Implementers receive each touch release as a Gesture argument.
		/// </summary>
		void OnTouchUp(Gesture gesture);
	}
}
