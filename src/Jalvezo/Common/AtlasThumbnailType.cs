namespace Jalvezo.Common {
	/// <summary>
	/// アトラスアイコンタイプ
	/// </summary>
	public enum AtlasThumbnailType
	{
		/// <summary>キャラクター</summary>
		Character,
		/// <summary>アイテム</summary>
		Item,
		/// <summary>職業</summary>
		Job
	}
}
