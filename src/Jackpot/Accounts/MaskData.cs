using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Jackpot.Accounts
{
	/// <summary>
	/// A value only the server can read: encrypted with the server's RSA public key (OAEP, SHA-1),
	/// written as base64. The client masks the random string of a request with it; the server
	/// masks the keys of its reply with that random string (Unmask).
	/// </summary>
	public class MaskData
	{
		private readonly string value;

		private MaskData(string value)
		{
			this.value = value;
		}

		/// <param name="publicKeyPem">the server's public key, PEM ("BEGIN PUBLIC KEY")</param>
		public static MaskData Create(string publicKeyPem, string text)
		{
			using (var rsa = RSA.Create())
			{
				rsa.ImportFromPem(publicKeyPem);
				var encrypted = rsa.Encrypt(Encoding.UTF8.GetBytes(text), RSAEncryptionPadding.OaepSHA1);
				return new MaskData(Convert.ToBase64String(encrypted));
			}
		}

		/// <summary>
		/// Reads a value the server masked with the random string: base64 of a 16-byte IV followed
		/// by AES-256-CBC (PKCS7) with the random string's 32 UTF-8 bytes as key.
		/// Null when it cannot be read.
		/// </summary>
		public static string Unmask(string randomString, string masked)
		{
			if (string.IsNullOrEmpty(randomString) || string.IsNullOrEmpty(masked))
			{
				return null;
			}
			try
			{
				var data = Convert.FromBase64String(masked);
				if (data.Length <= 16)
				{
					return null;
				}
				var iv = new byte[16];
				Array.Copy(data, iv, 16);
				using (var aes = Aes.Create())
				{
					aes.Key = Encoding.UTF8.GetBytes(randomString);
					var plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), iv, PaddingMode.PKCS7);
					return Encoding.UTF8.GetString(plain);
				}
			}
			catch (FormatException)
			{
				return null;
			}
			catch (CryptographicException)
			{
				return null;
			}
		}

		public override string ToString()
		{
			return value;
		}
	}
}
