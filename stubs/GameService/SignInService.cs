// Stand-in for the platform game service (Game Center on iOS, Google Play Games on Android):
// sign-in, the player's id and achievements. There is no such service here, so every sign-in
// answers "not signed in" and achievement reports fail for want of a signed-in player.
using System;

namespace GameService
{
	public static class SignInService
	{
		public static bool IsSignedIn
		{
			get { return false; }
		}

		/// <summary>The signed-in player's id; null when no one is signed in.</summary>
		public static string PlayerId
		{
			get { return null; }
		}

		/// <summary>Asks the player to sign in; answers (false, reason).</summary>
		public static void Authenticate(Action<bool, string> done)
		{
			done(false, "not signed in");
		}

		/// <summary>Unlocks an achievement for the signed-in player; fails when no one is signed in.</summary>
		public static void ReportAchievement(string achievementId, double percent, Action<bool, string> done)
		{
			done(false, "not signed in");
		}

		/// <summary>Opens the platform's achievement list; nothing to show without a signed-in player.</summary>
		public static bool ShowAchievements()
		{
			return false;
		}
	}
}
