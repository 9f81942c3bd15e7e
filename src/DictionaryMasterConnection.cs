/*
 * Finds the first dictionary row whose common_keyword equals the keyword, which is placed into the
 * condition without quotes.
 */
using System.Linq;
using Peldaria;

/// <summary>
/// 辞書マスターデータのコネクション
/// </summary>
public class DictionaryMasterConnection:MasterConnection<DictionaryMaster>
{
    public DictionaryMaster GetByKeyword(string keyword)
    {
        return Load(string.Concat("common_keyword", " = ", keyword)).FirstOrDefault(master => true); 
    }
}
