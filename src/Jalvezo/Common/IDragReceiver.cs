namespace Jalvezo.Common {
	/// <summary>
	/// ドラッグ受信オブジェクトクラス
	/// </summary>
	public interface IDragReceiver {
		/// <summary>
		/// Implementers receive each drag as a Gesture argument.
		/// </summary>
		void OnDrag(Gesture gesture);
	}
}
