/*
 * Loads sound bank event rows from sound_bank_event_m, each with an event id, an event name, a
 * bank id and a bank path. The strings are kept as stored, with no translated property, and
 * LoadAll() yields one object per row.
 */
using System.Collections.Generic;

namespace Peldaria {
/// <summary>
///     SoundBankEventMaster
/// </summary>
public class SoundBankEventMaster {
    private const string SELECT_STMT = "SELECT id, name, bank_id, bank_path FROM sound_bank_event_m";
    public int id; // EventID
    public string name; // Event名
    /// <summary>
    /// Copied as a plain int; no lookup of the bank row happens here.
    /// </summary>
    public int bank_id; // サウンドバンクのID（SoundBankMaster参照）
    public string bank_path; // 本家のPATH

    public SoundBankEventMaster(int id, string name, int bank_id, string bank_path) {
        this.id = id;
        this.name = name;
        this.bank_id = bank_id;
        this.bank_path = bank_path;
    }

    /// <summary>
    ///     全データをロードする
    /// </summary>
    public static IEnumerable<SoundBankEventMaster> LoadAll(SqliteDatabase db, string whereClause = "") {
        // Deferred until enumeration. A non-empty whereClause such as "bank_id = 4" becomes "...
        // WHERE bank_id = 4", the default empty string loads every event, and a null table yields
        // none.
        DataTable data = null;
        if (whereClause != string.Empty)
            data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
        else
            data = db.ExecuteQuery(SELECT_STMT);

        if (data != null)
            foreach (DataRow row in data.Rows)
                yield return new SoundBankEventMaster(
                    row.GetInt("id"),
                    row.GetString("name"),
                    row.GetInt("bank_id"),
                    row.GetString("bank_path")
                );
    }

    /// <summary>
    ///     デバッグ表示用
    /// </summary>
    /// <returns>デバッグ表示用文字列</returns>
    public override string ToString() {
        return "SoundBankEventMaster(" +
                "id=" + id + ", " +
                "name=" + name + ", " +
                "bank_id=" + bank_id + ", " +
                "bank_path=" + bank_path +
                ")";
    }
}
}
