namespace Jalvezo.ModelManage {
	/// <summary>
	/// 影の形状
	/// </summary>
	public enum ShadowType {
		/// <summary>小</summary>
		Small,
		/// <summary>中</summary>
		Middle,
		/// <summary>大</summary>
		Large,
		/// <summary>なし</summary>
		None
	}
}
