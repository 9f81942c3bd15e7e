/*
 * Reads LoadingMaster rows by a single id or by a list of ids.
 */
using System.Collections;
using System.Collections.Generic;
using Peldaria;
using System.Linq;

public class LoadingMasterConnection : MasterConnection<LoadingMaster> {
	public LoadingMaster GetById(int id){
		return Load("id = " + id).FirstOrDefault((master) => true);
	}
	public IEnumerable<LoadingMaster> GetByIds(IEnumerable<int> ids) {
		// Ids 3 and 7 produce id IN (3,7).
		return Load("id IN (" + string.Join(",", ids.Select(id => id.ToString()).ToArray()) + ")");
	}
}
