namespace Jalvezo.Common {
	/// <summary>
	/// ピンチアウト受信オブジェクトクラス
	/// </summary>
	public interface IPinchOutReceiver {
		/// <summary>
		/// Implementers receive each pinch-out as a Gesture argument.
		/// </summary>
		void OnPinchOut(Gesture gesture);
	}
}
