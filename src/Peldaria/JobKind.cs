/*
 * Job kind codes from 1 to 4, each written explicitly.
 */
namespace Peldaria
{
	public enum JobKind
	{
		attacker = 1,
		wizard = 2,
		shooter = 3,
		full = 4
	}
}
