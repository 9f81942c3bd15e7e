/*
 * Reads QuestStageConstMaster rows by filling fixed condition formats with area, stage and
 * difficulty numbers.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

public class QuestStageConstMasterConnection : MasterConnection<QuestStageConstMaster>
{
	/// <summary>
	/// string.Format fills the placeholders in order, and difficulty is always passed as the enum's
	/// number.
	/// </summary>
	private const string QueryFormatGeo = "area_id = {0} and stage_id = {1} and difficulty = {2}";
	private const string QueryFormatAreaAndDifficulty = "area_id = {0} and difficulty = {1}";
	private const string QueryFormatDifficulty = "difficulty = {0}";

	public QuestStageConstMaster GetByGeo(int areaId, int stageId, DifficultyCode difficulty)
	{
		// Area 2, stage 5 and a difficulty numbered 1 give area_id = 2 and stage_id = 5 and
		// difficulty = 1; only the first match is returned.
		string query = string.Format(QueryFormatGeo, areaId, stageId, (int)difficulty);
		return Load(query).FirstOrDefault(master => true);
	}

	public IEnumerable<QuestStageConstMaster> GetByAreaAndDifficulty(int areaId, DifficultyCode difficulty)
	{
		string query = string.Format(QueryFormatAreaAndDifficulty, areaId, (int)difficulty);
		return Load(query);
	}

	public IEnumerable<QuestStageConstMaster> GetByDifficulty(DifficultyCode difficulty)
	{
		string query = string.Format(QueryFormatDifficulty, (int)difficulty);
		return Load(query);
	}
}
