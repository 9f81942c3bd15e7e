/*
 * Returns the json text of the first enemy model row with the given id.
 */
using System.Linq;
using Peldaria;

public class UnstableEnemyModelManageMasterConnection : MasterConnection<UnstableEnemyModelManageMaster>
{
	public UnstableEnemyModelManageMasterConnection() : base()
	{
	}

	public string GetJson(int id)
	{
		return this.Load("id = " + id).FirstOrDefault(master => true).json;
	}
}
