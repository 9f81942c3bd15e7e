namespace Jalvezo.Common {
	/// <summary>
	/// ピンチイン受信オブジェクトクラス
	/// </summary>
	public interface IPinchInReceiver {
		/// <summary>
		/// Implementers receive each pinch-in as a Gesture argument.
		/// </summary>
		void OnPinchIn(Gesture gesture);
	}
}
