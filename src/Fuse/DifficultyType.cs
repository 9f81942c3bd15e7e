namespace Fuse
{
	/// <summary>
	/// The quest difficulties that have a display name. DictionaryKeys.QuestPrior.DifficultyNameByCode
	/// is keyed by these values and looked up with (int)Peldaria.DifficultyCode, so each one carries the
	/// number of the matching DifficultyCode (normal 1, hard 2, veryhard 3).
	/// </summary>
	public enum DifficultyType
	{
		NORMAL = 1,
		HARD = 2,
		VERYVARD = 3
	}
}
