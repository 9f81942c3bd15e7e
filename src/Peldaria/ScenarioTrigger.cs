/*
 * Scenario trigger codes 1 to 4, each written explicitly.
 */
namespace Peldaria
{
	public enum ScenarioTrigger
	{
		world_startup = 1,
		stage_startup = 2,
		before_boss = 3,
		after_boss = 4
	}
}
