/*
 * Looks up one gacha master row by integer id, returning the first match.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// ガチャマスターデータのコネクション
/// </summary>
public class GachaMasterConnection:MasterConnection<GachaMaster>
{
    public GachaMaster GetById(int id)
    {
        return Load(string.Concat("id", " = ", id)).FirstOrDefault(master => true); 
    }
}
