// Stand-in for the CasualCore library's JSON reader (CasualCore.Lib.JsonReader): typed access to one
// JSON object, parsed with MiniJSON.
using System.Collections.Generic;

namespace CasualCore.Lib
{
	public class JsonReader
	{
		private readonly Dictionary<string, object> values;

		/// <summary>
		/// Text that is not a JSON object reads as an empty object.
		/// </summary>
		public JsonReader(string json)
		{
			values = MiniJSON.Json.Deserialize(json) as Dictionary<string, object> ?? new Dictionary<string, object>();
		}

		public JsonReader(Dictionary<string, object> values)
		{
			this.values = values ?? new Dictionary<string, object>();
		}

		public List<string> Getkeys()
		{
			return new List<string>(values.Keys);
		}

		public string GetString(string key, string defaultValue = null)
		{
			object value;
			if (!values.TryGetValue(key, out value) || value == null)
			{
				return defaultValue;
			}
			return value as string ?? MiniJSON.Json.Serialize(value);
		}

		public bool GetBool(string key, bool defaultValue = false)
		{
			object value;
			if (values.TryGetValue(key, out value) && value is bool)
			{
				return (bool)value;
			}
			return defaultValue;
		}

		/// <summary>
		/// The nested object under the key; an empty reader when there is none.
		/// </summary>
		public JsonReader GetField(string key)
		{
			object value;
			values.TryGetValue(key, out value);
			return new JsonReader(value as Dictionary<string, object>);
		}

		/// <summary>
		/// The array under the key; an empty list when there is none.
		/// </summary>
		public List<object> GetList(string key)
		{
			object value;
			values.TryGetValue(key, out value);
			return value as List<object> ?? new List<object>();
		}

		/// <summary>
		/// The object written back as JSON text.
		/// </summary>
		public override string ToString()
		{
			return MiniJSON.Json.Serialize(values);
		}
	}
}
