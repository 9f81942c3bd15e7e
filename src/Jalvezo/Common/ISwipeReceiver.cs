namespace Jalvezo.Common {
	/// <summary>
	/// スワイプ受信オブジェクトクラス
	/// </summary>
	public interface ISwipeReceiver {
		/// <summary>
		/// Implementers receive each swipe as a Gesture argument.
		/// </summary>
		void OnSwipe(Gesture gesture);
	}
}
