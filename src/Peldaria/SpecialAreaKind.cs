/*
 * Special area kind codes 1 to 5, with normal last at 5.
 */
namespace Peldaria
{
	public enum SpecialAreaKind
	{
		powerup = 1,
		incoming = 2,
		limited = 3,
		coin = 4,
		normal = 5
	}
}
