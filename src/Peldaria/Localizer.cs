using System;
using Jalvezo.Common;

namespace Peldaria
{
	/// <summary>
	/// The game's texts: a key's text in the person's language, read from the client database's
	/// dictionary master (dictionary_m).
	/// </summary>
	public static class Localizer
	{
		/// <summary>
		/// The language texts are given in: the signed-in person's (User keeps it in step with the
		/// person data), Japanese until person data arrives.
		/// </summary>
		public static LanguageCode Language = LanguageCode.ja;

		/// <summary>
		/// The key's text in Language, formatted with the arguments. A key that the dictionary
		/// lacks, or a missing client database, gives the key itself.
		/// </summary>
		public static string Translate(this string key, params object[] args)
		{
			var text = Find(key);
			if (args == null || args.Length == 0)
			{
				return text;
			}
			try
			{
				return string.Format(text, args);
			}
			catch (FormatException)
			{
				return text;
			}
		}

		private static string Find(string key)
		{
			if (string.IsNullOrEmpty(key) || !ClientDbFileSystem.ExistsValidDB())
			{
				return key;
			}
			DictionaryMaster entry;
			using (var connection = new DictionaryMasterConnection())
			{
				// GetByKeyword takes the keyword as an SQL literal.
				entry = connection.GetByKeyword("'" + key.Replace("'", "''") + "'");
			}
			if (entry == null)
			{
				return key;
			}
			var text = Language == LanguageCode.ja ? entry.ja : entry.en;
			return text ?? key;
		}
	}
}
