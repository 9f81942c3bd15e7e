using System;
using System.IO;
using System.Text;
using Jackpot.Network;
using Jalvezo.Common;
using Peldaria;

/// <summary>
/// Fetches the encrypted client (master) database from the game server, keeps it at
/// ClientDbFileSystem.EncryptedFilePath and decrypts it to ClientDbFileSystem.DecryptedFilePath,
/// which MasterConnection opens. The encrypted file is a 16-byte IV followed by the AES-128-CBC
/// ciphertext (CryptUtil.AesEncrypt) under the key ApiDictionary.DbEncryptionKey.
/// </summary>
public static class ClientDbDownloader
{
	private const string ClientDbPath = "/tools/client_db";
	private const int IvLength = 16;
	private const int KeyLength = 16;

	/// <summary>
	/// Downloads the database of the given master version (GET through HTTPRequest, whose handlers
	/// run on the main thread) and saves it; with decrypt set, also decrypts it (as ExecDecrypt)
	/// before calling back. A failed download goes back to the title with the connection error.
	/// </summary>
	public static void Exec(Action callback, bool decrypt, int version)
	{
		string url = "http://" + APIConfig.ServerHost + "/" + ApiDictionary.Version + ClientDbPath + "?version=" + version;
		var request = new HTTPRequest(url, HTTPMethod.Get, HTTPRequestType.Binary);
		request.ResponseHandler += (sender, response) => {
			File.WriteAllBytes(ClientDbFileSystem.EncryptedFilePath, response.Bytes);
			if (decrypt) {
				ExecDecrypt(callback);
			} else if (callback != null) {
				callback();
			}
		};
		request.ErrorHandler += (sender, response) => {
			UnityEngine.Debug.LogError("ClientDbDownloader: " + (response.HasErrorText ? response.ErrorText : "timeout"));
			SceneManager.GoBackTitle((int)ErrorCode.WWW_ERROR);
		};
		request.Send();
	}

	/// <summary>Decrypts the saved encrypted database to the decrypted path, then calls back.</summary>
	public static void ExecDecrypt(Action callback)
	{
		byte[] encrypted = File.ReadAllBytes(ClientDbFileSystem.EncryptedFilePath);
		byte[] iv = new byte[IvLength];
		Array.Copy(encrypted, iv, IvLength);
		byte[] body = new byte[encrypted.Length - IvLength];
		Array.Copy(encrypted, IvLength, body, 0, body.Length);

		byte[] decrypted = CryptUtil.AesDecrypt(iv, CreateKey(), body);
		File.WriteAllBytes(ClientDbFileSystem.DecryptedFilePath, decrypted);
		if (callback != null) {
			callback();
		}
	}

	public static void DeleteEncryptedFile()
	{
		if (File.Exists(ClientDbFileSystem.EncryptedFilePath)) {
			File.Delete(ClientDbFileSystem.EncryptedFilePath);
		}
	}

	public static void DeleteDecryptedFile()
	{
		if (File.Exists(ClientDbFileSystem.DecryptedFilePath)) {
			File.Delete(ClientDbFileSystem.DecryptedFilePath);
		}
	}

	/// <summary>The UTF-8 bytes of the key, cut or zero-padded to 16 bytes.</summary>
	private static byte[] CreateKey()
	{
		byte[] source = Encoding.UTF8.GetBytes(ApiDictionary.DbEncryptionKey);
		byte[] key = new byte[KeyLength];
		Array.Copy(source, key, Math.Min(source.Length, KeyLength));
		return key;
	}
}
