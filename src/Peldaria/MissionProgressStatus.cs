/*
 * Mission progress states from disabled (1) up to rewarded (4), in declared order.
 */
namespace Peldaria
{
	public enum MissionProgressStatus
	{
		disabled = 1,
		available = 2,
		completed = 3,
		rewarded = 4
	}
}
