/*
 * Returns every EULA row whose category equals the given string, which is placed into the
 * condition without quotes.
 */
using System.Linq;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// EULAマスターデータのコネクション
/// </summary>
public class EulaMasterConnection:MasterConnection<EulaMaster>
{
    public IEnumerable<EulaMaster> GetByCategory(string category)
    {
        return Load(string.Concat("category", " = ", category));
    }
}
