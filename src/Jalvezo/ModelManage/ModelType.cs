namespace Jalvezo.ModelManage {
	/// <summary>
	/// モデルの種類
	/// </summary>
	public enum ModelType
	{
		/// <summary>職業</summary>
		Job,
		/// <summary>スライム等の敵</summary>
		Simple,
	}
}
