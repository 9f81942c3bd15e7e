/*
 * Mission trigger codes 1 to 5, each written explicitly.
 */
namespace Peldaria
{
	public enum MissionTrigger
	{
		start_game = 1,
		daily = 2,
		mission_clear = 3,
		unlock_pvp = 4,
		clear_tutorial_panel = 5
	}
}
