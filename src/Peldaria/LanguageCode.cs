/*
 * Language codes, 1 for ja and 2 for en; 0 has no name.
 */
namespace Peldaria
{
	public enum LanguageCode
	{
		ja = 1,
		en = 2
	}
}
