using System.Collections.Generic;

namespace Jackpot
{
	/// <summary>
	/// Process-wide key/value store that carries values between scenes (scene parameters, cached
	/// responses, server symbols). Values live in memory only and are gone when the program ends.
	/// </summary>
	public class ApplicationCache
	{
		private static readonly ApplicationCache instance = new ApplicationCache();

		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		private ApplicationCache()
		{
		}

		public static ApplicationCache Instance { get { return instance; } }

		/// <summary>
		/// The value under key, or default(T) when there is none.
		/// </summary>
		public T Get<T>(string key)
		{
			return Get(key, default(T));
		}

		/// <summary>
		/// The value under key, or defaultValue when there is none or it is of another type.
		/// </summary>
		public T Get<T>(string key, T defaultValue)
		{
			object value;
			lock (values)
			{
				if (!values.TryGetValue(key, out value))
				{
					return defaultValue;
				}
			}
			return value is T ? (T)value : defaultValue;
		}

		public void Set<T>(string key, T value)
		{
			lock (values)
			{
				values[key] = value;
			}
		}

		public bool Remove(string key)
		{
			lock (values)
			{
				return values.Remove(key);
			}
		}

		public bool Contains(string key)
		{
			lock (values)
			{
				return values.ContainsKey(key);
			}
		}

		public bool ContainsKey(string key)
		{
			return Contains(key);
		}
	}
}
