/*
 * Gender codes from 1 to 3; the default value 0 has no name.
 */
namespace Peldaria
{
	public enum Gender
	{
		male = 1,
		female = 2,
		intergender = 3
	}
}
