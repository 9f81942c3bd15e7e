/*
 * Tutorial type codes 1 to 8, each written explicitly.
 */
namespace Peldaria
{
	public enum TutorialType
	{
		multi_recruitment = 1,
		multi_participation = 2,
		accessory_composition = 3,
		challenge = 4,
		party = 5,
		gacha = 6,
		home = 7,
		three_colors = 8
	}
}
