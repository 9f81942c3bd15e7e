/*
 * Fetches the first PassiveEffectMaster row with the given id, or the default when none match.
 */
using Peldaria;
using System.Linq;

public class PassiveEffectMasterConnection : MasterConnection<PassiveEffectMaster> {
   public PassiveEffectMaster GetById(int id){
		return Load("id = " + id).FirstOrDefault((master) => true);
	}
}
