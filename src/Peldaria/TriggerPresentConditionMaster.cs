/*
 * Reads rows of the trigger_present_condition_m table into objects describing a present condition:
 * a present type, target value and rarity, coin amount, and a difficulty, area and stage. LoadAll
 * runs the query and yields one instance per row. ItemMasterId reads the target value as an item
 * id only for item presents, and Title passes the raw title through Localizer.
 */
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
public class TriggerPresentConditionMaster
{
	private const string SELECT_STMT = "SELECT id, title, present_type, target_value, target_rarity, " +
	"give_coin_amount, difficulty, area_id, stage_id FROM trigger_present_condition_m";

	public int                         id;
	public string                      title;
	public TriggerPresentType          present_type;
	/// <summary>
	/// Nullable here, but LoadAll passes GetInt with a default of 0, so rows loaded there always
	/// carry a value; only the constructor can set null.
	/// </summary>
	public int?                        target_value;
	public int                         target_rarity;
	public int                         give_coin_amount;
	public Peldaria.DifficultyCode         difficulty;
	public int                         area_id;
	public int                         stage_id;

	public TriggerPresentConditionMaster(int id, string title, TriggerPresentType present_type, int? target_value, int target_rarity, int give_coin_amount, Peldaria.DifficultyCode difficulty, int area_id, int stage_id)
	{
		this.id               = id;
		this.title            = title;
		this.present_type     = present_type;
		this.target_value     = target_value;
		this.target_rarity    = target_rarity;
		this.give_coin_amount = give_coin_amount;
		this.difficulty       = difficulty;
		this.area_id          = area_id;
		this.stage_id         = stage_id;
	}

	public enum TargetType
	{
		TutorialJobRarity = 0,
		ItemMasterId      = 1,
	}

	public int ItemMasterId
	{
		get {
			if (present_type == TriggerPresentType.give_item) {
				// Throws InvalidOperationException when the type is give_item and target_value is
				// null. For any other type the value is ignored and 0 is returned.
				return target_value.Value;
			} else {
				return 0;
			}
		}
	}

	public static IEnumerable<TriggerPresentConditionMaster> LoadAll(SqliteDatabase db, string whereClause = "")
	{
		DataTable data = null;

		if (whereClause != string.Empty) {
			data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
		} else {
			data = db.ExecuteQuery(SELECT_STMT);
		}

		if(data != null) {
			foreach (DataRow row in data.Rows) {
				// The int-to-enum casts do not check range, so a stored number with no matching
				// member still loads as that number.
				yield return new TriggerPresentConditionMaster(
					row.GetInt   ("id",               0),
					row.GetString("title"           , null),
					(TriggerPresentType)row.GetInt("present_type",     0),                     
					row.GetInt   ("target_value"    , 0),
					row.GetInt   ("target_rarity",    0),
					row.GetInt   ("give_coin_amount", 0),
					(Peldaria.DifficultyCode)row.GetInt("difficulty"    , 0),
					row.GetInt   ("area_id",          0),
					row.GetInt   ("stage_id",         0)
				);
			}
		}
	}

	public override string ToString()
	{
		return string.Concat("TriggerPresentConditionMaster(id=", id,
			", title=", title, ", present_type=",present_type,
			", target_value=", target_value, ", target_rarity=", target_rarity,
			", give_coin_amount=", give_coin_amount, ", difficulty=", difficulty,
			", area_id=", area_id, ", stage_id=", stage_id, ")");
	}

	public string Title
	{
		get { return Localizer.Translate(title); }
	}
}
}
