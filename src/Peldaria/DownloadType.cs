namespace Peldaria
{
	/// <summary>
	/// ダウンロードタイプ
	/// </summary>
	public enum DownloadType
	{
		/// <summary>
		/// additional = 0 is also what an unset DownloadType reads as.
		/// </summary>
		additional = 0, // 通常（追加ダウンロード）
		before_tutorial = 1, // チュートリアル前
		after_tutorial = 2, // チュートリアル後
		stage_depended = 3, // ステージ依存
		before_download = 4,
	}
}
