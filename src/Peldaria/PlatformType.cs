/*
 * Platform codes; 97 to 99 sit apart from ios at 1 and android at 2.
 */
namespace Peldaria
{
	public enum PlatformType
	{
		ios = 1,
		android = 2,
		sb_pc_mac = 97,
		sb_pc_win = 98,
		all = 99
	}
}
