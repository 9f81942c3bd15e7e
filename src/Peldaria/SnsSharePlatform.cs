/*
 * Share platform codes 1 to 4, each written explicitly.
 */
namespace Peldaria
{
	public enum SnsSharePlatform
	{
		facebook = 1,
		twitter = 2,
		line = 3,
		mail = 4
	}
}
