using System.Collections.Generic;
using System.Text;

namespace Jackpot
{
	/// <summary>
	/// The parameters of a URL query ("a=1&amp;b=2"), in their order; ToString writes them back,
	/// escaped, without the leading '?'.
	/// </summary>
	public class QueryParameter
	{
		private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

		/// <summary>
		/// Reads a query, with or without its leading '?'.
		/// </summary>
		public static QueryParameter ParseQuery(string query)
		{
			var result = new QueryParameter();
			if (string.IsNullOrEmpty(query))
			{
				return result;
			}
			if (query[0] == '?')
			{
				query = query.Substring(1);
			}
			foreach (var pair in query.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				result.AddParam(UriHelper.Unescape(key), UriHelper.Unescape(value));
			}
			return result;
		}

		/// <summary>
		/// Sets key to value, replacing an earlier value of the same key.
		/// </summary>
		public void AddParam(string key, string value)
		{
			int index = parameters.FindIndex(p => p.Key == key);
			var pair = new KeyValuePair<string, string>(key, value ?? string.Empty);
			if (index < 0)
			{
				parameters.Add(pair);
			}
			else
			{
				parameters[index] = pair;
			}
		}

		/// <summary>
		/// The value of key, or null when the query has none.
		/// </summary>
		public string GetParam(string key)
		{
			int index = parameters.FindIndex(p => p.Key == key);
			return index < 0 ? null : parameters[index].Value;
		}

		public override string ToString()
		{
			var builder = new StringBuilder();
			foreach (var pair in parameters)
			{
				if (builder.Length > 0)
				{
					builder.Append('&');
				}
				builder.Append(UriHelper.Escape(pair.Key)).Append('=').Append(UriHelper.Escape(pair.Value));
			}
			return builder.ToString();
		}
	}
}
