using System;

namespace Jackpot
{
	public static class UriHelper
	{
		/// <summary>
		/// Percent-encodes a value for use as one query parameter (RFC 3986 unreserved characters stay).
		/// </summary>
		public static string Escape(string value)
		{
			return value == null ? string.Empty : Uri.EscapeDataString(value);
		}

		public static string Unescape(string value)
		{
			return value == null ? string.Empty : Uri.UnescapeDataString(value.Replace('+', ' '));
		}
	}
}
