/*
 * Fetches the first JobModelMaster row with the given job_m_id, or the default.
 */
using Peldaria;
using System.Linq;

public class JobModelMasterConnection : MasterConnection<JobModelMaster> {
	public JobModelMaster GetById(int id){
		return Load("job_m_id = " + id).FirstOrDefault(master => true);
	}
}
