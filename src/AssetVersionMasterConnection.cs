using System.Linq;
using Peldaria;

/// <summary>
/// バージョンマスターデータのコネクション
/// </summary>
public class AssetVersionMasterConnection:MasterConnection<AssetVersionMaster>
{
    public int GetVersion(string appVersion)
    {
        // appVersion is inserted as a quoted literal, and a missing row yields 0.
        var row = Load("app_version" + " = '" + appVersion.Replace("'", "''") + "'").FirstOrDefault(master => true);
        return row != null ? row.id : 0;
    }
}
