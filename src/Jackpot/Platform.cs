using System.IO;
using UnityEngine;

namespace Jackpot
{
	/// <summary>
	/// What the program runs on. It runs as a desktop player: neither Android nor iOS, and not the
	/// editor.
	/// </summary>
	public static class Platform
	{
		public static bool IsAndroid()
		{
			return Application.platform == RuntimePlatform.Android;
		}

		public static bool IsIos()
		{
			return Application.platform == RuntimePlatform.IPhonePlayer;
		}

		/// <summary>
		/// Always false: the program is a built player, never the editor.
		/// </summary>
		public static bool IsEditor()
		{
			return false;
		}

		/// <summary>
		/// The folder sub under the persistent data path (the path itself for an empty sub); made
		/// when missing.
		/// </summary>
		public static string GetPersistentDirectoryPath(string sub)
		{
			string path = string.IsNullOrEmpty(sub)
				? Application.persistentDataPath
				: Path.Combine(Application.persistentDataPath, sub);
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
