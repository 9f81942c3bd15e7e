/*
 * Targeting codes 1 to 5, each written explicitly.
 */
namespace Peldaria
{
	public enum Targetting
	{
		one = 1,
		full = 2,
		same_type = 3,
		random = 4,
		other = 5
	}
}
