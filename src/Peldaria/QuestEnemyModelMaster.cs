/*
 * Loads enemy model rows from quest_enemy_model_m, each with an id, a name, a size category and an
 * optional scale value held as int?. LoadAll() yields one object per row, and Name translates the
 * stored name on each read.
 */
using System.Collections.Generic;

namespace Peldaria {
/// <summary>
///     QuestEnemyModelMaster
/// </summary>
public class QuestEnemyModelMaster {
    private const string SELECT_STMT = "SELECT id, name, size, scale FROM quest_enemy_model_m";
    public int id; // ID
    public string name; // 管理用の名称
    /// <summary>
    /// LoadAll() casts the size column to EnemySize with no range check, so unnamed values pass
    /// through.
    /// </summary>
    public EnemySize size; // サイズ
    public int? scale; // 補正値

    public QuestEnemyModelMaster(int id, string name, EnemySize size, int? scale) {
        this.id = id;
        this.name = name;
        this.size = size;
        this.scale = scale;
    }

    /// <summary>
    ///     管理用の名称
    ///     管理画面やクライアント上での表示用名称。一意にはなりません。
    /// </summary>
    public string Name {
        get { return Localizer.Translate(name); }
    }

    /// <summary>
    ///     全データをロードする
    /// </summary>
    public static IEnumerable<QuestEnemyModelMaster> LoadAll(SqliteDatabase db, string whereClause = "") {
        // Deferred like the other loaders: nothing is queried until enumeration, a non-empty
        // whereClause follows " WHERE " verbatim, and a null table gives an empty sequence.
        DataTable data = null;
        if (whereClause != string.Empty)
            data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
        else
            data = db.ExecuteQuery(SELECT_STMT);

        if (data != null)
            foreach (DataRow row in data.Rows)
                yield return new QuestEnemyModelMaster(
                    row.GetInt("id"),
                    row.GetString("name"),
                    (EnemySize)row.GetInt("size"),
                    row.GetInt("scale")
                );
    }

    /// <summary>
    ///     デバッグ表示用
    /// </summary>
    /// <returns>デバッグ表示用文字列</returns>
    public override string ToString() {
        return "QuestEnemyModelMaster(" +
                "id=" + id + ", " +
                "name=" + name + ", " +
                "size=" + size + ", " +
                "scale=" + scale +
                ")";
    }
}
}
