/*
 * Holds characters and code point bounds, mostly as pairs of Lower and Higher values, for
 * recognizing emoji-like input; the class itself performs no checks.
 */
using UnityEngine;

namespace Jalvezo.Utils
{
	public class EmoticonValues
	{
		/// <summary>
		/// Digits, '#' and '*' form a keycap sequence when followed by EnclosingKeycapLowSurrogate,
		/// U+20E3, the combining enclosing keycap.
		/// </summary>
		public static readonly char NumberSignHighSurrogate = '#';
		public static readonly char NumberAsteriskHighSurrogate = '*';
		public static readonly char Number0HighSurrogate = '0';
		public static readonly char Number9HighSurrogate = '9';
		public static readonly char EnclosingKeycapLowSurrogate = '\u20E3';
		/// <summary>
		/// Bounds of the regional indicator block, where two such code points in a row form a flag;
		/// being above 0xFFFF, they must be compared against a full code point, not a single char.
		/// </summary>
		public static readonly int CountryFlagLower = 0x1F1E6;
		public static readonly int CountryFlagHigher = 0x1F1FF;
		public static readonly int Range1Lower = 0x2020;
		public static readonly int Range1Higher = 0x205E;
		public static readonly int Range2Lower = 0x2100;
		public static readonly int Range2Higher = 0x214F;
		public static readonly int Range3Lower = 0x2190;
		public static readonly int Range3Higher = 0x21FF;
		public static readonly int Range4Lower = 0x2300;
		public static readonly int Range4Higher = 0x2B55;
		public static readonly int Range5Lower = 0x3200;
		public static readonly int Range5Higher = 0x33FE;
		public static readonly int Range6Lower = 0x1F000;
		public static readonly int Range6Higher = 0x1F9FF;
		/// <summary>
		/// Unlike the readonly fields above, these are const, so they can serve as switch case
		/// labels.
		/// </summary>
		public const int Unique1 = 0x00A9;
		public const int Unique2 = 0x00AE;
		public const int Unique3 = 0x2002;
		public const int Unique4 = 0x2003;
		public const int Unique5 = 0x2005;
		public const int Unique6 = 0x3004;
		public const int Unique7 = 0x3020;
		public const int Unique8 = 0x3030;
		public const int Unique9 = 0x3036;
		public const int Unique10 = 0x303D;
	}

}
