using Peldaria;
using System.Linq;

/// <summary>
/// Fetches the first QuestEnemyModelMaster row with the given id, or the default.
/// </summary>
public class QuestEnemyModelMasterConnection : MasterConnection<QuestEnemyModelMaster> {   
	public QuestEnemyModelMaster GetById(int id){
		return Load("id = " + id).FirstOrDefault(master => true);
	}
}
