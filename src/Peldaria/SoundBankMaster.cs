/*
 * Loads sound bank rows from sound_bank_m, each describing one bank file: platform, storage path,
 * version number, short name, size in bytes, download type, hash string, time value, and editor
 * and comment text. LoadAll() yields one object per row, and ToString() lists all eleven fields.
 * There is no translated property.
 */
using System.Collections.Generic;

namespace Peldaria {
/// <summary>
///     SoundBankMaster
/// </summary>
public class SoundBankMaster {
    /// <summary>
    /// Selects eleven columns in the constructor's parameter order; LoadAll() reads the values back
    /// by column name.
    /// </summary>
    private const string SELECT_STMT = "SELECT id, platform, path, version, short_name, file_size, download_type, file_hash, file_mtime, editor, comment FROM sound_bank_m";
    public int id;
    /// <summary>
    /// LoadAll() casts this field and download_type from integers to their enums with no range
    /// check, so unnamed values are kept as is.
    /// </summary>
    public PlatformType platform; // 対象となっているプラットフォーム
    public string path; // 格納先パス
    public int version; // 使用するアプリバージョン
    public string short_name; // 切り分けられたサウンドバンク名
    /// <summary>
    /// Held as int, so the largest size it can store is int.MaxValue, 2,147,483,647 bytes.
    /// </summary>
    public int file_size; // サウンドバンクのファイルサイズ(byte)
    public DownloadType download_type; // ダウンロードタイプ
    public string file_hash; // md5ハッシュ値
    public int file_mtime; // 時間情報
    public string editor; // エディタ名
    public string comment; // メモ

    public SoundBankMaster(int id, PlatformType platform, string path, int version, string short_name, int file_size, DownloadType download_type, string file_hash, int file_mtime, string editor, string comment) {
        this.id = id;
        this.platform = platform;
        this.path = path;
        this.version = version;
        this.short_name = short_name;
        this.file_size = file_size;
        this.download_type = download_type;
        this.file_hash = file_hash;
        this.file_mtime = file_mtime;
        this.editor = editor;
        this.comment = comment;
    }

    /// <summary>
    ///     全データをロードする
    /// </summary>
    public static IEnumerable<SoundBankMaster> LoadAll(SqliteDatabase db, string whereClause = "") {
        // Runs the query only when enumeration starts. A non-empty whereClause such as "platform =
        // 1" produces "... FROM sound_bank_m WHERE platform = 1", the empty default loads all
        // banks, and a null table yields an empty sequence.
        DataTable data = null;
        if (whereClause != string.Empty)
            data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
        else
            data = db.ExecuteQuery(SELECT_STMT);

        if (data != null)
            foreach (DataRow row in data.Rows)
                yield return new SoundBankMaster(
                    row.GetInt("id"),
                    (PlatformType)row.GetInt("platform"),
                    row.GetString("path"),
                    row.GetInt("version"),
                    row.GetString("short_name"),
                    row.GetInt("file_size"),
                    (DownloadType)row.GetInt("download_type"),
                    row.GetString("file_hash"),
                    row.GetInt("file_mtime"),
                    row.GetString("editor"),
                    row.GetString("comment")
                );
    }

    /// <summary>
    ///     デバッグ表示用
    /// </summary>
    /// <returns>デバッグ表示用文字列</returns>
    public override string ToString() {
        return "SoundBankMaster(" +
                "id=" + id + ", " +
                "platform=" + platform + ", " +
                "path=" + path + ", " +
                "version=" + version + ", " +
                "short_name=" + short_name + ", " +
                "file_size=" + file_size + ", " +
                "download_type=" + download_type + ", " +
                "file_hash=" + file_hash + ", " +
                "file_mtime=" + file_mtime + ", " +
                "editor=" + editor + ", " +
                "comment=" + comment +
                ")";
    }
}
}
