/*
 * Reads rows of the accessory_composition_price_m table into plain objects, one per row, each
 * pairing a rarity with its price and material consume rate. LoadAll builds the query, runs it on
 * the given database and yields one instance per returned row.
 */
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
public class AccessoryCompositionPriceMaster
{
	private const string SELECT_STMT = "SELECT rarity, price, consume_material_rate FROM accessory_composition_price_m";

	public int                         rarity;
	public int                         price;
	public int                         consume_material_rate;

	public AccessoryCompositionPriceMaster(int rarity, int price, int consume_material_rate)
	{
		this.rarity               = rarity;
		this.price                = price;
		this.consume_material_rate = consume_material_rate;

	}

	/// <summary>
	/// The query runs only when enumeration begins, and runs again on each new enumeration. A
	/// column value that is missing becomes 0.
	/// </summary>
	public static IEnumerable<AccessoryCompositionPriceMaster> LoadAll(SqliteDatabase db, string whereClause = "")
	{
		DataTable data = null;

		if (whereClause != string.Empty) {
			data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
		} else {
			data = db.ExecuteQuery(SELECT_STMT);
		}

		if(data != null) {
			foreach (DataRow row in data.Rows) {
				yield return new AccessoryCompositionPriceMaster(
					row.GetInt("rarity", 0),
					row.GetInt("price", 0),
					row.GetInt("consume_material_rate", 0)
				);
			}
		}
	}

	public override string ToString()
	{
		return string.Concat("AccessoryCompositionPriceMaster(rarity=", rarity, ", price=", price, ", consume_material_rate=", consume_material_rate, ")");
	}


}
}
