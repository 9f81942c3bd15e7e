/*
 * Looks up one auto skill master row by integer id, returning the first match or the default.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// オートスキルマスターデータのコネクション
/// </summary>
public class AutoSkillMasterConnection:MasterConnection<AutoSkillMaster>
{
    public AutoSkillMaster GetById(int id)
    {
        return Load(string.Concat("id", " = ", id)).FirstOrDefault(master => true);
    }
}
