/*
 * Normal attack ranges, coded 1 for nearby and 2 for far.
 */
namespace Peldaria
{
	public enum JobNormalAttackType
	{
		nearby = 1,
		far = 2
	}
}
