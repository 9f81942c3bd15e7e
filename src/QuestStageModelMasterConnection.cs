/*
 * Reads QuestStageModelMaster rows: GetById returns all rows of an area, GetByIds the first row
 * matching both area and stage id.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

public class QuestStageModelMasterConnection : MasterConnection<QuestStageModelMaster>
{
	public IEnumerable<QuestStageModelMaster> GetById(int areaId)
	{
		return Load("area_id = " + areaId);
	}

	public QuestStageModelMaster GetByIds(int areaId, int questStageId)
	{
		return Load("area_id = " + areaId + " AND id = " + questStageId).FirstOrDefault(master => true);
	}
}
