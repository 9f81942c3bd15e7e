/*
 * Loads the first effect path tree row whose id equals the given long id, or the default when none
 * match.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// エフェクトパス木構造マスターデータのコネクション
/// </summary>
public class EffectPathTreeMasterConnection:MasterConnection<EffectPathTreeMaster>
{
    public EffectPathTreeMaster GetById(long id)
    {
        return Load(string.Format("id" + " = " + id)).FirstOrDefault(master => true); 
    }
}
