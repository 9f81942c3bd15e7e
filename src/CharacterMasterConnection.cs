/*
 * Looks up one character master row by integer id, returning the first match or the default.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// キャラクターマスターデータのコネクション
/// </summary>
public class CharacterMasterConnection:MasterConnection<CharacterMaster>
{
    public CharacterMaster GetById(int id)
    {
        return Load(string.Concat("id", " = ", id)).FirstOrDefault(master => true); 
    }
}
