/*
 * Fetches the first MissionMaster row with the given id, or the default.
 */
using Peldaria;
using System.Linq;

public class MissionMasterConnection : MasterConnection<MissionMaster> {
	public MissionMaster GetById(int id){
		return Load("id = " + id).FirstOrDefault(master => true);
	}
}
