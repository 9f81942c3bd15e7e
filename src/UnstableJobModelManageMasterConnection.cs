/*
 * Returns the json text of the first job model row that matches both the job master id and the
 * gender's integer value.
 */
using System;
using System.Linq;
using Peldaria;

public class UnstableJobModelManageMasterConnection : MasterConnection<UnstableJobModelManageMaster>
{
	public UnstableJobModelManageMasterConnection() : base()
	{
	}

	public string GetJson(int id, Gender gender)
	{
		return this.Load("job_m_id = " + id + " AND gender = " + Convert.ToInt32(gender)).FirstOrDefault(master => true).json;
	}
}
