/*
 * Tap kinds for a tutorial screen: marker 1, mask 2.
 */
namespace Peldaria
{
	public enum TutorialScreenTapKind
	{
		marker = 1,
		mask = 2
	}
}
