using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Base of the response and master models. Each model reads itself from a decoded JSON
/// dictionary (MiniJSON: long, double, string, bool, List&lt;object&gt;, Dictionary&lt;string, object&gt;)
/// or from a database row (long, double, string) through these helpers, and writes itself
/// back to the same dictionary form with Serialize.
/// </summary>
[Serializable]
public abstract class IDLiteBase
{
	public IDLiteBase() { }

	public IDLiteBase(IDictionary dict) { }

	/// <summary>The dictionary form, keyed as the dictionary constructor reads it.</summary>
	public abstract Dictionary<string, object> Serialize();

	/// <summary>The value under key, or null when the key is missing.</summary>
	public static object GetItem(IDictionary dict, string key)
	{
		if (dict == null || key == null || !dict.Contains(key)) {
			return null;
		}
		return dict[key];
	}

	/// <summary>
	/// The list under key with each element converted; an empty list when the key is missing or null.
	/// </summary>
	public static List<T> GetList<T>(IDictionary dict, string key, Func<object, T> convert)
	{
		var result = new List<T>();
		var items = GetItem(dict, key) as IEnumerable;
		if (items == null || items is string) {
			return result;
		}
		foreach (object item in items) {
			result.Add(convert(item));
		}
		return result;
	}

	/// <summary>Each model in its dictionary form; null for a null list.</summary>
	public static List<object> SerializeList<T>(IEnumerable<T> list) where T : IDLiteBase
	{
		if (list == null) {
			return null;
		}
		var result = new List<object>();
		foreach (T item in list) {
			result.Add(item == null ? null : item.Serialize());
		}
		return result;
	}

	protected int ParseInt(object value)
	{
		return (int)ParseLong(value);
	}

	protected long ParseLong(object value)
	{
		long? result = ParseNullableLong(value);
		return result.HasValue ? result.Value : 0L;
	}

	/// <summary>The value as text; an empty string for a missing or null value.</summary>
	protected string ParseString(object value)
	{
		return ParseNullableString(value) ?? string.Empty;
	}

	protected bool ParseBool(object value)
	{
		bool? result = ParseNullableBool(value);
		return result.HasValue && result.Value;
	}

	protected int? ParseNullableInt(object value)
	{
		long? result = ParseNullableLong(value);
		return result.HasValue ? (int?)(int)result.Value : null;
	}

	protected long? ParseNullableLong(object value)
	{
		if (value == null) {
			return null;
		}
		if (value is bool) {
			return (bool)value ? 1L : 0L;
		}
		if (value is double || value is float || value is decimal) {
			return (long)Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}
		if (value is IConvertible && !(value is string)) {
			return Convert.ToInt64(value, CultureInfo.InvariantCulture);
		}
		string text = value.ToString().Trim();
		long parsed;
		if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)) {
			return parsed;
		}
		double real;
		if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real)) {
			return (long)real;
		}
		return null;
	}

	protected string ParseNullableString(object value)
	{
		if (value == null) {
			return null;
		}
		if (value is IConvertible) {
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		return value.ToString();
	}

	/// <summary>A bool, a number (non-zero is true) or the text true/false/1/0.</summary>
	protected bool? ParseNullableBool(object value)
	{
		if (value == null) {
			return null;
		}
		if (value is bool) {
			return (bool)value;
		}
		if (value is string) {
			string text = ((string)value).Trim();
			bool flag;
			if (bool.TryParse(text, out flag)) {
				return flag;
			}
		}
		long? number = ParseNullableLong(value);
		return number.HasValue ? (bool?)(number.Value != 0) : null;
	}
}
