using UnityEngine;

namespace Jalvezo.Common
{
	/// <summary>
	/// The game's named colours for labels and widgets.
	/// </summary>
	public static class Colors
	{
		public static class Base
		{
			public static readonly Color White = new Color(1f, 1f, 1f);
			public static readonly Color Red = new Color(1f, 0.2f, 0.2f);
			public static readonly Color Pink = new Color(1f, 0.5f, 0.7f);
			public static readonly Color Yellow = new Color(1f, 0.9f, 0.2f);
			public static readonly Color YellowGreen = new Color(0.6f, 0.9f, 0.2f);
			public static readonly Color Aqua = new Color(0.2f, 0.9f, 1f);
			public static readonly Color SoftAqua = new Color(0.6f, 0.95f, 1f);
			public static readonly Color Gray = new Color(0.6f, 0.6f, 0.6f);
			/// <summary>Tint of a disabled (greyed-out) widget.</summary>
			public static readonly Color Disable = new Color(0.4f, 0.4f, 0.4f);
		}
	}
}
