namespace Peldaria
{
	/// <summary>
	/// Values are implicit from 0, so special is 0 and the default, and godlike is 4.
	/// </summary>
	public enum DifficultyCode
	{
		none = -1, // no difficulty: nothing shown (QuestDepartureDifficultyView)
		special, // スペシャル
		normal, // ノーマル
		hard, // ハード
		veryhard, // ベリーハード
		godlike // ゴッドライク
	}
}
