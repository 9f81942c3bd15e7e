namespace Jalvezo.Common {
	/// <summary>
	/// 冒険者種別
	/// </summary>
	public enum PersonKind {
		/// <summary>
		/// Self is 0 and the default, so an unset kind reads as Self.
		/// </summary>
		Self, // 自分
		Other, // 他人（知らない）
		Friend // フレンド
	}
}
