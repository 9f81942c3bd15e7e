using System.Globalization;
using System.Text;

/// <summary>
/// Text measured in characters as the player sees them (text elements: a surrogate pair or a base
/// letter with its combining marks counts as one), for the input fields' length limits.
/// </summary>
public static class UnicodeText
{
	/// <summary>The text without control characters and unpaired surrogates.</summary>
	public static string Validate(string text)
	{
		if (string.IsNullOrEmpty(text)) {
			return text;
		}
		var builder = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++) {
			char c = text[i];
			if (char.IsHighSurrogate(c)) {
				if (i + 1 < text.Length && char.IsLowSurrogate(text[i + 1])) {
					builder.Append(c).Append(text[i + 1]);
					i++;
				}
				continue;
			}
			if (char.IsLowSurrogate(c) || char.IsControl(c)) {
				continue;
			}
			builder.Append(c);
		}
		return builder.ToString();
	}

	/// <summary>Number of characters (text elements) in the text.</summary>
	public static int GetLength(string text)
	{
		if (string.IsNullOrEmpty(text)) {
			return 0;
		}
		return new StringInfo(text).LengthInTextElements;
	}

	/// <summary>length characters of the text from the character at startIndex (clipped to the text).</summary>
	public static string GetString(string text, int length, int startIndex)
	{
		if (string.IsNullOrEmpty(text) || length <= 0) {
			return string.Empty;
		}
		var info = new StringInfo(text);
		if (startIndex >= info.LengthInTextElements) {
			return string.Empty;
		}
		if (startIndex + length > info.LengthInTextElements) {
			length = info.LengthInTextElements - startIndex;
		}
		return info.SubstringByTextElements(startIndex, length);
	}

	/// <summary>
	/// Compares two texts from the start. Returns the length (in chars) of their shared beginning;
	/// startIndex is that same point counted in characters (text elements).
	/// </summary>
	public static int CompareIndexOf(string before, string after, out int startIndex)
	{
		before = before ?? string.Empty;
		after = after ?? string.Empty;
		int chars = 0;
		startIndex = 0;
		var a = StringInfo.GetTextElementEnumerator(before);
		var b = StringInfo.GetTextElementEnumerator(after);
		while (a.MoveNext() && b.MoveNext()) {
			string elementA = a.GetTextElement();
			if (elementA != b.GetTextElement()) {
				break;
			}
			chars += elementA.Length;
			startIndex++;
		}
		return chars;
	}
}
