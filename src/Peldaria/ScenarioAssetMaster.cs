/*
 * Loads scenario asset rows from scenario_asset_m, pairing each asset id with a scenario file
 * name, a scenario key name and a texture file name. It has no translated property, so every
 * string is used as stored.
 */
using System.Collections.Generic;

namespace Peldaria {
/// <summary>
///     ScenarioAssetMaster
/// </summary>
public class ScenarioAssetMaster {
    /// <summary>
    /// The selected columns follow the constructor's parameter order, though LoadAll() reads each
    /// one by column name.
    /// </summary>
    private const string SELECT_STMT = "SELECT id, scenario_file_name, scenario_key_name, texture_file_name FROM scenario_asset_m";
    public int id; // シナリオアセットマスタID
    public string scenario_file_name; // シナリオアセットファイル名
    public string scenario_key_name; // シナリオキー名
    public string texture_file_name; // テクスチャファイル名

    public ScenarioAssetMaster(int id, string scenario_file_name, string scenario_key_name, string texture_file_name) {
        this.id = id;
        this.scenario_file_name = scenario_file_name;
        this.scenario_key_name = scenario_key_name;
        this.texture_file_name = texture_file_name;
    }

    /// <summary>
    ///     全データをロードする
    /// </summary>
    public static IEnumerable<ScenarioAssetMaster> LoadAll(SqliteDatabase db, string whereClause = "") {
        // Builds the query on each enumeration. A non-empty whereClause such as "id = 10" yields
        // "... FROM scenario_asset_m WHERE id = 10", the default empty string loads all rows, and
        // a null table yields none.
        DataTable data = null;
        if (whereClause != string.Empty)
            data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
        else
            data = db.ExecuteQuery(SELECT_STMT);

        if (data != null)
            foreach (DataRow row in data.Rows)
                yield return new ScenarioAssetMaster(
                    row.GetInt("id"),
                    row.GetString("scenario_file_name"),
                    row.GetString("scenario_key_name"),
                    row.GetString("texture_file_name")
                );
    }

    /// <summary>
    ///     デバッグ表示用
    /// </summary>
    /// <returns>デバッグ表示用文字列</returns>
    public override string ToString() {
        return "ScenarioAssetMaster(" +
                "id=" + id + ", " +
                "scenario_file_name=" + scenario_file_name + ", " +
                "scenario_key_name=" + scenario_key_name + ", " +
                "texture_file_name=" + texture_file_name +
                ")";
    }
}
}
