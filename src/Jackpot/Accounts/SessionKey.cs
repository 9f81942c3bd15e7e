using System.Text;

namespace Jackpot.Accounts
{
	/// <summary>
	/// The key of the current login session, from the login reply. It is kept in memory only:
	/// each start of the program logs in again.
	/// </summary>
	public class SessionKey
	{
		private static SessionKey current;

		private readonly string value;

		public SessionKey(string value)
		{
			this.value = value;
		}

		public static bool Exists()
		{
			return current != null;
		}

		/// <summary>
		/// The stored key, or null when there is none.
		/// </summary>
		public static SessionKey Resolve()
		{
			return current;
		}

		public static void Store(SessionKey key)
		{
			current = key;
		}

		public static void Clear()
		{
			current = null;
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
