/*
 * Fetches the first PanelEffectMaster row with the given id, or the default.
 */
using Peldaria;
using System.Linq;

public class PanelEffectMasterConnection : MasterConnection<PanelEffectMaster> {
	public PanelEffectMaster GetById(int id){
		return Load("id = " + id).FirstOrDefault(master => true);
	}
}
