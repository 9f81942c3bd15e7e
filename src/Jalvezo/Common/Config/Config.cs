/*
 * Compile-time constants for the app's URL scheme and official site address.
 */
namespace Jalvezo.Common.Config {
	public static class Config {
		public const string AppUrlScheme = "com.rennoto.puzlan";
		
		public const string OfficialSiteUrl = "https://www.official-site.example/";
	}
}
