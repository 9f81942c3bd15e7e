/*
 * External service codes 1 to 4; 0 has no member.
 */
namespace Peldaria
{
	public enum ServiceType
	{
		gc = 1,
		gpgs = 2,
		rennoto_id = 3,
		facebook = 4
	}
}
