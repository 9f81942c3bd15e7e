using System.Linq;
using Peldaria;

/// <summary>
/// バージョンマスターデータのコネクション
/// </summary>
public class AssetVersionMasterConnection:MasterConnection<AssetVersionMaster>
{
    public int GetVersion(string appVersion)
    {
        // appVersion is inserted unquoted, and a missing row makes .id throw.
        return Load("app_version" + " = " + appVersion).FirstOrDefault(master => true).id;
    }
}
