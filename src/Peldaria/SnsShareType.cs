/*
 * Share reason codes 1 to 3, each written explicitly.
 */
namespace Peldaria
{
	public enum SnsShareType
	{
		friend_invitation = 1,
		get_high_rarity_by_gacha = 2,
		character_level_max = 3
	}
}
