using Peldaria;

/// <summary>
/// Difficulties of a multiplayer room beyond those the local unlock list covers. Rooms opened on
/// special (event) stages, which friends share, are checked against the server.
/// </summary>
public static class QuestDifficulty
{
	public const DifficultyCode Friend = DifficultyCode.special;
}
