/*
 * Loads quest area rows from quest_area_m in an SQLite database, one object per row holding an id,
 * a name, an area kind, and minimap and background file names. Name returns the translated name,
 * while the name field keeps the untranslated value that ToString() prints.
 */
using System.Collections.Generic;

namespace Peldaria {
/// <summary>
///     QuestAreaMaster
/// </summary>
public class QuestAreaMaster {
    private const string SELECT_STMT = "SELECT id, name, kind, minimap, background FROM quest_area_m";
    public int id; // エリア ID
    public string name; // クエストエリア名
    /// <summary>
    /// LoadAll() casts the stored integer to SpecialAreaKind without a range check, so a value with
    /// no named member is kept as is.
    /// </summary>
    public SpecialAreaKind kind; // スペシャルクエストエリアの種類
    public string minimap; // ミニマップファイル
    public string background; // バックグラウンドファイル

    public QuestAreaMaster(int id, string name, SpecialAreaKind kind, string minimap, string background) {
        this.id = id;
        this.name = name;
        this.kind = kind;
        this.minimap = minimap;
        this.background = background;
    }

    /// <summary>
    ///     クエストエリア名
    ///     ユーザが確認する目的に利用するクエストエリア名/エリアの名前
    /// </summary>
    public string Name {
        get { return Localizer.Translate(name); }
    }

    /// <summary>
    ///     全データをロードする
    /// </summary>
    public static IEnumerable<QuestAreaMaster> LoadAll(SqliteDatabase db, string whereClause = "") {
        // Deferred by yield return: the query runs when enumeration starts, and again on each new
        // enumeration. A non-empty whereClause follows " WHERE " verbatim, so "id = 3" gives "...
        // FROM quest_area_m WHERE id = 3", and the empty default loads every row.
        DataTable data = null;
        if (whereClause != string.Empty)
            data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
        else
            data = db.ExecuteQuery(SELECT_STMT);

        // A null table yields an empty sequence.
        if (data != null)
            foreach (DataRow row in data.Rows)
                yield return new QuestAreaMaster(
                    row.GetInt("id"),
                    row.GetString("name"),
                    (SpecialAreaKind)row.GetInt("kind"),
                    row.GetString("minimap"),
                    row.GetString("background")
                );
    }

    /// <summary>
    ///     デバッグ表示用
    /// </summary>
    /// <returns>デバッグ表示用文字列</returns>
    public override string ToString() {
        return "QuestAreaMaster(" +
                "id=" + id + ", " +
                "name=" + name + ", " +
                "kind=" + kind + ", " +
                "minimap=" + minimap + ", " +
                "background=" + background +
                ")";
    }
}
}
