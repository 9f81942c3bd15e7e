using System.Security.Cryptography;
using System.Text;

/// <summary>Random strings of [A-Za-z0-9], e.g. the per-request key wrapped in X-MASK-DATA.</summary>
public static class RandomString
{
	private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	public static string Create(int length)
	{
		var builder = new StringBuilder(length);
		var bytes = new byte[4];
		using (var rng = RandomNumberGenerator.Create()) {
			for (int i = 0; i < length; i++) {
				rng.GetBytes(bytes);
				uint value = System.BitConverter.ToUInt32(bytes, 0);
				builder.Append(Characters[(int)(value % (uint)Characters.Length)]);
			}
		}
		return builder.ToString();
	}
}
