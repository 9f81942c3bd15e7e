/*
 * Loads scenario rows from scenario_m: a title and subtitle, a transition label, an authoring file
 * name, a trigger type, and the area and stage the scenario belongs to. LoadAll() yields one
 * object per row. Title and Subtitle translate their fields on each read, while label and filename
 * are used unchanged.
 */
using System.Collections.Generic;

namespace Peldaria {
/// <summary>
///     ScenarioMaster
/// </summary>
public class ScenarioMaster {
    /// <summary>
    /// Selects eight columns in the order the constructor takes them. LoadAll() reads each by name,
    /// so this order does not decide which value lands in which field.
    /// </summary>
    private const string SELECT_STMT = "SELECT id, title, subtitle, label, filename, trigger, area_id, stage_id FROM scenario_m";
    public int id; // シナリオID
    public string title; // シナリオのタイトル
    public string subtitle; // シナリオのサブタイトル
    public string label; // シナリオ遷移用のラベル名
    public string filename; // 管理画面でのオーサリングに使用するAsd2Levelのファイル名
    /// <summary>
    /// LoadAll() casts the stored integer to ScenarioTrigger with no range check, so values without
    /// a named member are kept.
    /// </summary>
    public ScenarioTrigger trigger; // シナリオの起動タイミング
    public int area_id; // シナリオが紐づくエリアのID
    public int stage_id; // シナリオが紐づくステージのID

    public ScenarioMaster(int id, string title, string subtitle, string label, string filename, ScenarioTrigger trigger, int area_id, int stage_id) {
        this.id = id;
        this.title = title;
        this.subtitle = subtitle;
        this.label = label;
        this.filename = filename;
        this.trigger = trigger;
        this.area_id = area_id;
        this.stage_id = stage_id;
    }

    /// <summary>
    ///     シナリオのタイトル
    ///     タイトルとして表示するテキスト。
    /// </summary>
    public string Title {
        get { return Localizer.Translate(title); }
    }

    /// <summary>
    ///     シナリオのサブタイトル
    ///     サブタイトルとして表示するテキスト。
    /// </summary>
    public string Subtitle {
        get { return Localizer.Translate(subtitle); }
    }

    /// <summary>
    ///     全データをロードする
    /// </summary>
    public static IEnumerable<ScenarioMaster> LoadAll(SqliteDatabase db, string whereClause = "") {
        // Deferred until enumeration. A non-empty whereClause such as "area_id = 2" gives "...
        // FROM scenario_m WHERE area_id = 2", the empty default returns every scenario, and a null
        // table yields none.
        DataTable data = null;
        if (whereClause != string.Empty)
            data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
        else
            data = db.ExecuteQuery(SELECT_STMT);

        if (data != null)
            foreach (DataRow row in data.Rows)
                yield return new ScenarioMaster(
                    row.GetInt("id"),
                    row.GetString("title"),
                    row.GetString("subtitle"),
                    row.GetString("label"),
                    row.GetString("filename"),
                    (ScenarioTrigger)row.GetInt("trigger"),
                    row.GetInt("area_id"),
                    row.GetInt("stage_id")
                );
    }

    /// <summary>
    ///     デバッグ表示用
    /// </summary>
    /// <returns>デバッグ表示用文字列</returns>
    public override string ToString() {
        return "ScenarioMaster(" +
                "id=" + id + ", " +
                "title=" + title + ", " +
                "subtitle=" + subtitle + ", " +
                "label=" + label + ", " +
                "filename=" + filename + ", " +
                "trigger=" + trigger + ", " +
                "area_id=" + area_id + ", " +
                "stage_id=" + stage_id +
                ")";
    }
}
}
