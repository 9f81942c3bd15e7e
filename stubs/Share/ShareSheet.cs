// Stand-in for the platform's sharing (the share sheet and the apps it hands text to: LINE,
// Twitter, Facebook, mail). Nothing leaves the machine: each share is written to the log and
// kept as the last share.
using System;

namespace Share
{
	public static class ShareSheet
	{
		/// <summary>The app of the last share ("line", "twitter", "facebook", "mail", "other").</summary>
		public static string LastTarget { get; private set; }

		public static string LastText { get; private set; }

		public static string LastSubject { get; private set; }

		public static void Share(string target, string text, string subject)
		{
			LastTarget = target;
			LastText = text;
			LastSubject = subject;
			Console.WriteLine("[share] " + target + ": " + (subject == null ? string.Empty : subject + " / ") + text);
		}
	}
}
