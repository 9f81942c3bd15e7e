/*
 * Stone history entries are either gain (1) or consume (2).
 */
namespace Peldaria
{
	public enum StoneHistoryType
	{
		gain = 1,
		consume = 2
	}
}
