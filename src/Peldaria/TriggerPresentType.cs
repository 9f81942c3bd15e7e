/*
 * Trigger present kinds, coded 1 and 2.
 */
namespace Peldaria
{
	public enum TriggerPresentType
	{
		give_evolve_item = 1,
		give_item = 2
	}
}
