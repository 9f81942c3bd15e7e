/*
 * Loads scenario dictionary rows from scenario_dictionary_m, each mapping a common keyword to an
 * English and a Japanese text. The en and ja columns are kept as plain strings, with no call to
 * Localizer.
 */
using System.Collections.Generic;

namespace Peldaria {
/// <summary>
///     ScenarioDictionaryMaster
/// </summary>
public class ScenarioDictionaryMaster {
    private const string SELECT_STMT = "SELECT common_keyword, en, ja FROM scenario_dictionary_m";
    /// <summary>
    /// Rows carry no numeric id; this keyword is the first constructor argument.
    /// </summary>
    public string common_keyword; // 共通キーワード
    public string en; // 英語名
    public string ja; // 日本語名

    public ScenarioDictionaryMaster(string common_keyword, string en, string ja) {
        this.common_keyword = common_keyword;
        this.en = en;
        this.ja = ja;
    }

    /// <summary>
    ///     全データをロードする
    /// </summary>
    public static IEnumerable<ScenarioDictionaryMaster> LoadAll(SqliteDatabase db, string whereClause = "") {
        // Queried lazily on enumeration. whereClause is appended after " WHERE " exactly as given,
        // the empty default reads the whole table, and a null result yields nothing.
        DataTable data = null;
        if (whereClause != string.Empty)
            data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
        else
            data = db.ExecuteQuery(SELECT_STMT);

        if (data != null)
            foreach (DataRow row in data.Rows)
                yield return new ScenarioDictionaryMaster(
                    row.GetString("common_keyword"),
                    row.GetString("en"),
                    row.GetString("ja")
                );
    }

    /// <summary>
    ///     デバッグ表示用
    /// </summary>
    /// <returns>デバッグ表示用文字列</returns>
    public override string ToString() {
        return "ScenarioDictionaryMaster(" +
                "common_keyword=" + common_keyword + ", " +
                "en=" + en + ", " +
                "ja=" + ja +
                ")";
    }
}
}
