/*
 * Loads enemy cut-in rows from quest_enemy_cutin_m, each with an action id, an image file, a
 * message and a sound event name. LoadAll() yields one object per row, and Message returns the
 * translated text while the message field keeps the untranslated value.
 */
using System.Collections.Generic;

namespace Peldaria {
/// <summary>
///     QuestEnemyCutinMaster
/// </summary>
public class QuestEnemyCutinMaster {
    private const string SELECT_STMT = "SELECT action_id, image, message, sound_event FROM quest_enemy_cutin_m";
    /// <summary>
    /// Read with GetLong in LoadAll() to match this long field.
    /// </summary>
    public long action_id; // アクション ID
    public string image; // 画像ファイル
    public string message; // メッセージ
    public string sound_event; // サウンドイベント

    public QuestEnemyCutinMaster(long action_id, string image, string message, string sound_event) {
        this.action_id = action_id;
        this.image = image;
        this.message = message;
        this.sound_event = sound_event;
    }

    /// <summary>
    ///     メッセージ
    /// </summary>
    public string Message {
        get { return Localizer.Translate(message); }
    }

    /// <summary>
    ///     全データをロードする
    /// </summary>
    public static IEnumerable<QuestEnemyCutinMaster> LoadAll(SqliteDatabase db, string whereClause = "") {
        // Nothing is queried until the sequence is enumerated. A non-empty whereClause is joined
        // after " WHERE " unchanged, and the empty default selects all rows.
        DataTable data = null;
        if (whereClause != string.Empty)
            data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
        else
            data = db.ExecuteQuery(SELECT_STMT);

        // A null table ends the sequence with no items instead of throwing.
        if (data != null)
            foreach (DataRow row in data.Rows)
                yield return new QuestEnemyCutinMaster(
                    row.GetLong("action_id"),
                    row.GetString("image"),
                    row.GetString("message"),
                    row.GetString("sound_event")
                );
    }

    /// <summary>
    ///     デバッグ表示用
    /// </summary>
    /// <returns>デバッグ表示用文字列</returns>
    public override string ToString() {
        return "QuestEnemyCutinMaster(" +
                "action_id=" + action_id + ", " +
                "image=" + image + ", " +
                "message=" + message + ", " +
                "sound_event=" + sound_event +
                ")";
    }
}
}
