using System.Security.Cryptography;
using System.Text;

namespace Jackpot.Accounts
{
	/// <summary>
	/// Random strings of letters and digits from a cryptographic source.
	/// </summary>
	public static class RandomString
	{
		private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		public static string Create(int length)
		{
			var builder = new StringBuilder(length);
			for (int i = 0; i < length; i++)
			{
				builder.Append(Characters[RandomNumberGenerator.GetInt32(Characters.Length)]);
			}
			return builder.ToString();
		}
	}
}
