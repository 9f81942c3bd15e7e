/*
 * Returns the json of the first job model row matching a job id and a gender, with the gender enum
 * converted to an integer.
 */
using System;
using System.Linq;
using Peldaria;

/// <summary>
/// ジョブモデルマスターデータのコネクション
/// </summary>
public class JobModelManageMasterConnection:MasterConnection<JobModelManageMaster>
{
    public string GetJson(int id, Gender gender)
    {
        return Load("job_m_id" + " = " + id + " AND " + "gender" + " = " + Convert.ToInt32(gender)).FirstOrDefault(master => true).json;
    }
}
