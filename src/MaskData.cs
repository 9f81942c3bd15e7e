using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// A value encrypted with the server's RSA public key (OAEP, SHA-1), sent base64 encoded in the
/// X-MASK-DATA header; only the server can read it back.
/// </summary>
public class MaskData
{
	private readonly byte[] encrypted;

	private MaskData(byte[] encrypted)
	{
		this.encrypted = encrypted;
	}

	/// <param name="publicKeyPem">PEM text of the public key ("-----BEGIN PUBLIC KEY-----").</param>
	/// <param name="value">The text to hide, encrypted as UTF-8.</param>
	public static MaskData Create(string publicKeyPem, string value)
	{
		using (var rsa = RSA.Create()) {
			rsa.ImportFromPem(publicKeyPem.ToCharArray());
			return new MaskData(rsa.Encrypt(Encoding.UTF8.GetBytes(value), RSAEncryptionPadding.OaepSHA1));
		}
	}

	public override string ToString()
	{
		return Convert.ToBase64String(encrypted);
	}
}
