/*
 * Looks up one action skill master row by integer id, returning the first match or the default.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// アクションスキルマスターデータのコネクション
/// </summary>
public class ActionSkillMasterConnection:MasterConnection<ActionSkillMaster>
{
    public ActionSkillMaster GetById(int id)
    {
        return Load(string.Concat("id", " = ", id)).FirstOrDefault(master => true); 
    }
}
