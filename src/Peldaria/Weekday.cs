/*
 * Days run 1 to 7 from monday; 8 to 10 name wider day groups.
 */
namespace Peldaria
{
	public enum Weekday
	{
		monday = 1,
		tuesday = 2,
		wednesday = 3,
		thursday = 4,
		friday = 5,
		saturday = 6,
		sunday = 7,
		ordinary = 8,
		weekend = 9,
		full = 10
	}
}
