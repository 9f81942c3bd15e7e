/*
 * Locates the client database in the platform's persistent directory under an encrypted and a
 * decrypted file name, and reports whether each one exists with content; the paths are recomputed
 * on every read.
 */
using System.IO;
using Peldaria;
using Jalvezo.ModelManage;
using Jalvezo.Utils;
using UnityEngine;

namespace Jalvezo.Common
{
	public static class ClientDbFileSystem
	{
        public static readonly string EncryptedFileName = "client.encrypted.db";
		public static readonly string DecryptedFileName = "client.db";
        public static string EncryptedFilePath { get { return Path.Combine(Jackpot.Platform.GetPersistentDirectoryPath(string.Empty), EncryptedFileName); } }
        public static string DecryptedFilePath { get { return Path.Combine(Jackpot.Platform.GetPersistentDirectoryPath(string.Empty), DecryptedFileName); } }

		/// <summary>
		/// A zero-length file counts as absent, so an empty leftover file is treated like no
		/// database at all.
		/// </summary>
		public static bool ExistsValidDB()
		{
			var file = new FileInfo(ClientDbFileSystem.DecryptedFilePath);
			if(file.Exists && file.Length > 0)
			{
				return true;
			}
			return false;
		}

		public static bool ExistsValidEncryptedDB()
		{
			var file = new FileInfo(ClientDbFileSystem.EncryptedFilePath);
			if(file.Exists && file.Length > 0)
			{
				return true;
			}
			return false;
		}
	}
}
