/*
 * Panel effect codes 1 to 6, each written explicitly.
 */
namespace Peldaria
{
	public enum PanelEffectType
	{
		change_color = 1,
		panel_lock = 2,
		poison = 3,
		burn = 4,
		freeze = 5,
		dark = 6
	}
}
