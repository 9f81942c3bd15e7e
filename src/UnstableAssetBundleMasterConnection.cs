/*
 * Queries asset bundle master rows by id, bundle name, download type or name pattern. Each filter
 * is built as a condition string for the base Load, optionally against a given master file. Single
 * lookups return the first match or null. List lookups build an IN list of double-quoted, escaped
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

public class UnstableAssetBundleMasterConnection : MasterConnection<UnstableAssetBundleMaster>
{
    public UnstableAssetBundleMasterConnection() : base()
    {
    }

    /// <summary>
    /// Hands the given master file path to the base connection instead of using the default source.
    /// </summary>
    public UnstableAssetBundleMasterConnection(string masterFilePath) : base(masterFilePath)
    {
    }

    private static string EscapeQuotes(string value)
    {
        // Doubling inner double quotes keeps each value inside its quoted literal, so ab"c becomes
        // ab""c.
        return value == null ? null : value.Replace("\"", "\"\"");
    }

    public UnstableAssetBundleMaster GetById(string id)
    {
        return this.Load("id = \"" + EscapeQuotes(id) + "\"").FirstOrDefault(master => true);
    }

    public IEnumerable<UnstableAssetBundleMaster> GetByIds(ICollection<string> ids)
    {
        // Each id is quoted and the results are joined with commas, so a and b give id IN ("a",
        // "b"); an empty collection gives id IN ().
        return this.Load("id IN (" + string.Join(", " , ids.Select(n => "\"" + EscapeQuotes(n) + "\"").ToArray()) + ")");
    }

    public UnstableAssetBundleMaster GetByAssetBundleName(string assetBundleName)
    {
        return this.Load("asset_bundle_name = \"" + EscapeQuotes(assetBundleName) + "\"").FirstOrDefault(master => true);
    }

    public IEnumerable<UnstableAssetBundleMaster> GetByAssetBundleNames(ICollection<string> assetBundleNames)
    {
        return this.Load("asset_bundle_name IN (" + string.Join(", ", assetBundleNames.Select(n => "\"" + EscapeQuotes(n) + "\"").ToArray()) + ")");
    }

    public IEnumerable<UnstableAssetBundleMaster> GetByDownloadType(DownloadType type)
    {
        return this.Load("download_type = " + (int)type);
    }

    public IEnumerable<UnstableAssetBundleMaster> GetNotAdditionalOrStageDepended()
    {
        // Keeps bundles whose download type is neither additional nor stage_depended.
        return this.Load("download_type != " + (int)DownloadType.additional + " AND download_type != " + (int)DownloadType.stage_depended);
    }

    public IEnumerable<UnstableAssetBundleMaster> GetAllAtlasAssetBundleNames()
    {
        return this.Load("asset_bundle_name LIKE '%AB-atlas%'");
    }

    public IEnumerable<UnstableAssetBundleMaster> GetAllCharacterAssetBundleNames()
    {
        // Matches any one of three name patterns; the leading and trailing percent signs let each
        // pattern appear anywhere in the name.
        return this.Load("asset_bundle_name LIKE '%AB-character-%' OR asset_bundle_name LIKE '%PlayerCommon%' OR asset_bundle_name LIKE '%PlayerSkill%'");
    }

    public IEnumerable<UnstableAssetBundleMaster> GetAllEnemyAssetBundleNames()
    {
        // Same three-pattern form as the character query, applied to enemy bundles.
        return this.Load("asset_bundle_name LIKE '%AB-enemy-%' OR asset_bundle_name LIKE '%EnemyCommon%' OR asset_bundle_name LIKE '%EnemySkill%'");
    }

    public IEnumerable<UnstableAssetBundleMaster> GetAllScenarioAssetBundleNames()
    {
        return this.Load("asset_bundle_name LIKE '%AB-scenario-%'");
    }

    public IEnumerable<UnstableAssetBundleMaster> GetAllScenarioTextureAssetBundleNames()
    {
        // The pattern matches a directory path fragment anywhere in the bundle name.
        return this.Load("asset_bundle_name LIKE '%Default/ScenarioResources/Texture/%'");
    }
}
