using System.Text;
using UnityEngine;

namespace Jackpot.Accounts
{
	/// <summary>
	/// The account's user id and common key, given by the server when the account is made (or
	/// taken over by a data link). Kept in PlayerPrefs; login is signed with it.
	/// </summary>
	public class CommonKey
	{
		private const string UserIdPrefKey = "Jackpot.Accounts.UserId";
		private const string KeyPrefKey = "Jackpot.Accounts.CommonKey";

		private readonly string value;

		public CommonKey(int userId, string value)
		{
			UserId = userId;
			this.value = value;
		}

		public int UserId { get; private set; }

		/// <param name="slot">a name for a stored key beside the default one (empty: the default)</param>
		public static bool Exists(string slot = "")
		{
			return PlayerPrefs.HasKey(KeyPrefKey + slot) && PlayerPrefs.HasKey(UserIdPrefKey + slot);
		}

		/// <summary>
		/// The stored key, or null when there is none.
		/// </summary>
		public static CommonKey Resolve(string slot = "")
		{
			if (!Exists(slot))
			{
				return null;
			}
			return new CommonKey(PlayerPrefs.GetInt(UserIdPrefKey + slot), PlayerPrefs.GetString(KeyPrefKey + slot));
		}

		/// <summary>
		/// Stores key; a key already stored is kept unless overwrite. Storing a key starts its
		/// auth count at 0. Returns whether the key was stored.
		/// </summary>
		public static bool Store(CommonKey key, string slot = "", bool overwrite = false)
		{
			if (key == null || (Exists(slot) && !overwrite))
			{
				return false;
			}
			PlayerPrefs.SetInt(UserIdPrefKey + slot, key.UserId);
			PlayerPrefs.SetString(KeyPrefKey + slot, key.value);
			AuthCount.Store(new AuthCount(0));
			PlayerPrefs.Save();
			return true;
		}

		public byte[] ToBytes()
		{
			return Encoding.UTF8.GetBytes(value);
		}

		public override string ToString()
		{
			return value;
		}
	}
}
