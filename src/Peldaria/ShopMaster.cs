/*
 * Loads shop rows from shop_m, each with an id, a shop type enum, a title and a description.
 * LoadAll() yields one object per row. ShopTitle and Description translate their fields on each
 * read, and ToString() shows the untranslated values.
 */
using System.Collections.Generic;

namespace Peldaria {
/// <summary>
///     ShopMaster
/// </summary>
public class ShopMaster {
    private const string SELECT_STMT = "SELECT id, shop_type, shop_title, description FROM shop_m";
    public int id;
    /// <summary>
    /// LoadAll() casts the stored integer to ShopType with no range check, so unnamed values are
    /// kept as is.
    /// </summary>
    public ShopType shop_type; // 購入方法
    public string shop_title; // 商品の種類
    public string description; // 説明文

    public ShopMaster(int id, ShopType shop_type, string shop_title, string description) {
        this.id = id;
        this.shop_type = shop_type;
        this.shop_title = shop_title;
        this.description = description;
    }

    /// <summary>
    ///     商品の種類
    /// </summary>
    public string ShopTitle {
        get { return Localizer.Translate(shop_title); }
    }

    /// <summary>
    ///     説明文
    ///     ユーザが確認する目的に利用する説明文
    /// </summary>
    public string Description {
        get { return Localizer.Translate(description); }
    }

    /// <summary>
    ///     全データをロードする
    /// </summary>
    public static IEnumerable<ShopMaster> LoadAll(SqliteDatabase db, string whereClause = "") {
        // Nothing is queried until enumeration. A non-empty whereClause is appended after " WHERE
        // " unchanged, the empty default selects every shop, and a null table ends the sequence
        // with no items.
        DataTable data = null;
        if (whereClause != string.Empty)
            data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
        else
            data = db.ExecuteQuery(SELECT_STMT);

        if (data != null)
            foreach (DataRow row in data.Rows)
                yield return new ShopMaster(
                    row.GetInt("id"),
                    (ShopType)row.GetInt("shop_type"),
                    row.GetString("shop_title"),
                    row.GetString("description")
                );
    }

    /// <summary>
    ///     デバッグ表示用
    /// </summary>
    /// <returns>デバッグ表示用文字列</returns>
    public override string ToString() {
        return "ShopMaster(" +
                "id=" + id + ", " +
                "shop_type=" + shop_type + ", " +
                "shop_title=" + shop_title + ", " +
                "description=" + description +
                ")";
    }
}
}
