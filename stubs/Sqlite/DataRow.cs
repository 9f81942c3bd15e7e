// Stand-in for the Unity SQLite wrapper's result row: values by column name, and typed getters
// that fall back to a default for a missing column or a NULL; column names match as SQLite does, without case.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class DataRow
{
	private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// The stored value, or null when the column is missing or NULL.
	/// </summary>
	public object this[string column]
	{
		get
		{
			object value;
			return values.TryGetValue(column, out value) ? value : null;
		}
		set { values[column] = value; }
	}

	public int GetInt(string column, int defaultValue = 0)
	{
		object value = this[column];
		if (value == null)
		{
			return defaultValue;
		}
		var text = value as string;
		if (text != null)
		{
			int parsed;
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? parsed : defaultValue;
		}
		return Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	public long GetLong(string column, long defaultValue = 0L)
	{
		object value = this[column];
		if (value == null)
		{
			return defaultValue;
		}
		var text = value as string;
		if (text != null)
		{
			long parsed;
			return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? parsed : defaultValue;
		}
		return Convert.ToInt64(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Text as stored; a number as its invariant text; a blob read as UTF-8 text.
	/// </summary>
	public string GetString(string column, string defaultValue = null)
	{
		object value = this[column];
		if (value == null)
		{
			return defaultValue;
		}
		var blob = value as byte[];
		if (blob != null)
		{
			return Encoding.UTF8.GetString(blob);
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// SQLite keeps booleans as integers: non-zero is true; "true"/"false" text is read as well.
	/// </summary>
	public bool GetBool(string column, bool defaultValue = false)
	{
		object value = this[column];
		if (value == null)
		{
			return defaultValue;
		}
		var text = value as string;
		if (text != null)
		{
			bool flag;
			if (bool.TryParse(text, out flag))
			{
				return flag;
			}
			long number;
			return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number != 0 : defaultValue;
		}
		return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
	}
}
