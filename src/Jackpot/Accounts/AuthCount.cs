using UnityEngine;

namespace Jackpot.Accounts
{
	/// <summary>
	/// How many times this account has logged in from here; sent with each login, and the server
	/// refuses a login whose count is not the one it holds.
	/// </summary>
	public class AuthCount
	{
		private const string PrefKey = "Jackpot.Accounts.AuthCount";

		public AuthCount(int value)
		{
			Value = value;
		}

		public int Value { get; private set; }

		public static AuthCount Resolve()
		{
			return new AuthCount(PlayerPrefs.GetInt(PrefKey, 0));
		}

		public static void Store(AuthCount count)
		{
			PlayerPrefs.SetInt(PrefKey, count.Value);
			PlayerPrefs.Save();
		}

		public AuthCount Increment()
		{
			return new AuthCount(Value + 1);
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
