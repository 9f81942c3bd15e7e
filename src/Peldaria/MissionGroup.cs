/*
 * Mission group codes 1 to 3; no member has the default 0.
 */
namespace Peldaria
{
	public enum MissionGroup
	{
		tutorial = 1,
		daily = 2,
		normal = 3
	}
}
