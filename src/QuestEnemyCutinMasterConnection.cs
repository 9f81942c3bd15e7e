using Peldaria;
using System.Linq;

/// <summary>
/// Fetches the first QuestEnemyCutinMaster row whose action_id equals the given number, or the
/// default.
/// </summary>
public class QuestEnemyCutinMasterConnection : MasterConnection<QuestEnemyCutinMaster> {
	public QuestEnemyCutinMaster GetById(long id){
		return Load("action_id = " + id).FirstOrDefault(master => true);
	}
}
