namespace Peldaria
{
	/// <summary>
	/// Numbering starts at 1, so challenged is 2, cleared is 3, and the default 0 is unnamed.
	/// </summary>
	public enum ChallengeState
	{
		not_challenged = 1, // 未チャレンジ
		challenged, // チャレンジ済
		cleared // クリア
	}
}
