namespace Peldaria
{
	/// <summary>
	/// Numbering starts at 1, so the default 0 names no size.
	/// </summary>
	public enum EnemySize
	{
		small = 1, //小 1
		middle, //中 2
		large, //大 3
	}
}
