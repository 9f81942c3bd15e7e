/*
 * Looks up asset map rows by id or by asset name, one at a time or as a set. Each value is escaped
 * into a double-quoted literal.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

public class UnstableAssetMapMasterConnection : MasterConnection<UnstableAssetMapMaster>
{
    public UnstableAssetMapMasterConnection() : base()
    {
    }

    private static string EscapeQuotes(string value)
    {
        return value == null ? null : value.Replace("\"", "\"\"");
    }

    public UnstableAssetMapMaster GetById(string id)
    {
        // Returns the first row with that id, or null when there is none.
        return this.Load("id = \"" + EscapeQuotes(id) + "\"").FirstOrDefault(master => true);
    }

    public IEnumerable<UnstableAssetMapMaster> GetByIds(ICollection<string> ids)
    {
        return this.Load("id IN (" + string.Join(", " , ids.Select(n => "\"" + EscapeQuotes(n) + "\"").ToArray()) + ")");
    }

    public UnstableAssetMapMaster GetByAssetName(string assetName)
    {
        return this.Load("asset_name = \"" + EscapeQuotes(assetName) + "\"").FirstOrDefault(master => true);
    }

    public IEnumerable<UnstableAssetMapMaster> GetByAssetNames(ICollection<string> assetNames)
    {
        // Builds one IN list from all the names, so n names give a single query with n quoted
        // values.
        return this.Load("asset_name IN (" + string.Join(", ", assetNames.Select(n => "\"" + EscapeQuotes(n) + "\"").ToArray()) + ")");
    }
}
