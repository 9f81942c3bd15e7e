/*
 * Fetches character model rows either by one integer id or by a list of ids in a single IN
 * condition.
 */
using System.Linq;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// キャラクターモデルマスターデータのコネクション
/// </summary>
public class CharacterModelMasterConnection:MasterConnection<CharacterModelMaster>
{
    public CharacterModelMaster GetById(int id)
    {
        return Load(string.Concat("id", " = ", id)).FirstOrDefault(master => true); 
    }

    public IEnumerable<CharacterModelMaster> GetByIds(List<int> ids)
    {
        // Ids are joined with commas and no spaces, so the list [3, 5] gives id IN (3,5).
        return Load("id IN (" + string.Join(",", ids.Select((i) => i.ToString()).ToArray()) + ")");
    }
}
