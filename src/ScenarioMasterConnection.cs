/*
 * Reads ScenarioMaster rows by scenario id or by area and stage.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

public class ScenarioMasterConnection : MasterConnection<ScenarioMaster>
{
	public ScenarioMasterConnection() { }

	public ScenarioMaster GetById(int scenarioId)
	{
		return Load("id = " + scenarioId.ToString()).FirstOrDefault(m => true);
	}

	/// <summary>
	/// エリアIDとストーリIDから、該当するシナリオを取得する。<br />
	/// ストーリの達成条件によっては、複数のシナリオが存在する場合がある。
	/// </summary>
	public IEnumerable<ScenarioMaster> GetById(int areaId, int stageId)
	{
		// Area 3 and stage 2 give the condition area_id = 3 AND stage_id = 2.
		return Load("area_id = " + areaId.ToString() + " AND stage_id = " + stageId.ToString());
	}
}
