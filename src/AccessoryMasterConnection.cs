/*
 * Looks up one accessory master row by integer id, returning the first match or the default.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// アクセサリーマスターデータのコネクション
/// </summary>
public class AccessoryMasterConnection:MasterConnection<AccessoryMaster>
{
    public AccessoryMaster GetById(int id)
    {
        return Load(string.Concat("id", " = ", id)).FirstOrDefault(master => true); 
    }
}
