/*
 * Reads rows of the tutorial_character_m table into objects that tie a character id to a
 * description and to one job id for each of the rarities 3, 4 and 5. The constructor copies those
 * three job ids into JobIdByRarity, so callers can pick the job by rarity number. LoadAll runs the
 * query and yields one instance per row.
 */
using System.Collections;
using System.Collections.Generic;

namespace Peldaria
{
public class TutorialCharacterMaster
{
	private const string SELECT_STMT = "SELECT character_m_id, description, rarity3_job_m_id, rarity4_job_m_id, rarity5_job_m_id" +
	       " FROM tutorial_character_m";

	public int                         character_m_id;
	public string                      description;
	public int                         rarity3_job_m_id;
	public int                         rarity4_job_m_id;
	public int                         rarity5_job_m_id;
			  
	/// <summary>
	/// Filled once in the constructor, so changing a rarityN_job_m_id field later does not update
	/// it. Only keys 3, 4 and 5 exist, and the indexer throws KeyNotFoundException for any other
	/// rarity; for example, rarity4_job_m_id = 12 gives JobIdByRarity[4] == 12.
	/// </summary>
	public Dictionary<int, int>        JobIdByRarity { get; private set; }

	public TutorialCharacterMaster(int character_m_id, string description, int rarity3_job_m_id, int rarity4_job_m_id, int rarity5_job_m_id)
	{
		this.character_m_id   = character_m_id;
		this.description      = description;
		this.rarity3_job_m_id = rarity3_job_m_id;
		this.rarity4_job_m_id = rarity4_job_m_id;
		this.rarity5_job_m_id = rarity5_job_m_id;

		Initialize ();
	}

	private void Initialize ()
	{
		JobIdByRarity = new Dictionary<int, int>();
		JobIdByRarity.Add (3, rarity3_job_m_id);
		JobIdByRarity.Add (4, rarity4_job_m_id);
		JobIdByRarity.Add (5, rarity5_job_m_id);
	}

	public static IEnumerable<TutorialCharacterMaster> LoadAll(SqliteDatabase db, string whereClause = "")
	{
		DataTable data = null;

		if (whereClause != string.Empty) {
			data = db.ExecuteQuery(SELECT_STMT + " WHERE " + whereClause);
		} else {
			data = db.ExecuteQuery(SELECT_STMT);
		}

		if(data != null) {
			foreach (DataRow row in data.Rows) {
				yield return new TutorialCharacterMaster(
					row.GetInt   ("character_m_id",   0),
					row.GetString("description"    , null),
					row.GetInt   ("rarity3_job_m_id", 0),
					row.GetInt   ("rarity4_job_m_id", 0),
					row.GetInt   ("rarity5_job_m_id", 0)
				);
			}
		}
	}

	public override string ToString()
	{
		return string.Concat("TutorialCharacterMaster(character_m_id=", character_m_id,
		  ", description=", description, ", rarity3_job_m_id=", rarity3_job_m_id,
		  ", rarity4_job_m_id=", rarity4_job_m_id, ", rarity5_job_m_id=", rarity5_job_m_id, ")");
	}

	public string Description
	{
		get { return Localizer.Translate(description); }
	}
}
}
