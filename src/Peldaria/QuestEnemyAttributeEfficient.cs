/*
 * Attribute efficiency codes from protect (1) to weak (4).
 */
namespace Peldaria
{
	public enum QuestEnemyAttributeEfficient
	{
		protect = 1,
		higher = 2,
		normal = 3,
		weak = 4
	}
}
