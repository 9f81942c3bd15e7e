/*
 * Panel color count codes: two colors is 1, three colors is 2.
 */
namespace Peldaria
{
	public enum PanelType
	{
		two_colors = 1,
		three_colors = 2
	}
}
