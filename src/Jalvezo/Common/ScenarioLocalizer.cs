/*
 * Static lookup from scenario keywords to text in the user's language. It is built from the
 * scenario dictionary master on the first Find or an explicit Init, and dropped by Clear, after
 * which the next Find rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;

using Peldaria;

namespace Jalvezo.Common
{
	public class ScenarioLocalizer
	{
		public static bool IsInitialized {
			get {
				return table != null;
			}
		}

		private static Dictionary<string, string> table;

		/// <summary>
		/// 多言語のテーブルを初期化.
		/// </summary>
		public static void Init ()
		{
			table = new Dictionary<string, string> ();
			// Japanese is used when no person info exists; English is used for en and for every
			// language other than ja.
			LanguageCode language = LanguageCode.ja;
			if(User.Instance.PersonInfo != null){
				//ここのコードはDB初期化時には来ないと思うので初期化完了済みを前提に対応
				language = User.Instance.PersonInfo.language;
			}

			using (var connection = new ScenarioDictionaryMasterConnection()) {
				var list = connection.GetAll ();
				foreach (var entry in list) {
					string value;
					switch (language) {
					case LanguageCode.en:
						value = entry.en;
						break;
					case LanguageCode.ja:
						value = entry.ja;
						break;
					default:
						value = entry.en;
						break;
					}
					// Duplicate keywords keep the last value read.
					table [entry.common_keyword] = value;
				}
			}
		}

		/// <summary>
		/// 指定したキーで登録された文字列を検索
		/// </summary>
		/// <returns>The find.</returns>
		/// <param name="key">Key.</param>
		public static string Find (string key)
		{
			if (table == null)
				Init ();

			if (table.ContainsKey (key))
				return table [key];

			// An unknown key is returned as-is, so a missing entry shows the keyword itself.
			return key;
		}

		public static void Clear(){
			if (table == null) {
				Debug.LogWarning ("ScenarioLocalizer.Clear : Localize table is null!");
				return;
			}
			table.Clear();
			table = null;
		}
	}
}
