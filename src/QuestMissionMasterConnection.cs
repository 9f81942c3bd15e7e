/*
 * Reads QuestMissionMaster rows by one id or by a list of ids.
 */
using System.Collections;
using System.Collections.Generic;
using Peldaria;
using System.Linq;

public class QuestMissionMasterConnection : MasterConnection<QuestMissionMaster> {
    public QuestMissionMaster GetById(int id) {
        return Load("id = " + id).FirstOrDefault((master) => true);
    }

    public IEnumerable<QuestMissionMaster> GetByIds(List<int> ids) {
        // Ids 4 and 9 give id IN (4,9).
        return Load("id IN (" + string.Join(",", ids.Select(i => i.ToString()).ToArray()) + ")");
    }
}
