/*
 * Model contour codes: sharp 1, normal 2, blunt 3.
 */
namespace Peldaria
{
	public enum ModelCountour
	{
		sharp = 1,
		normal = 2,
		blunt = 3
	}
}
