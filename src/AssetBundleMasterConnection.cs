/*
 * Builds condition strings for the inherited Load call to query asset bundle master rows by id,
 * bundle name, download type or name patterns. String values are wrapped in double quotes, with
 * embedded double quotes doubled and null treated as empty. Integer and enum values go in as plain
 * numbers. Single-row lookups take the first result, and list lookups return Load's result as it
 * comes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// アセットバンドルマスターデータのコネクション
/// </summary>
public class AssetBundleMasterConnection:MasterConnection<AssetBundleMaster>
{
    public AssetBundleMasterConnection():base()
    {}
    
    public AssetBundleMasterConnection(string masterFilePath):base(masterFilePath)
    {}
    
    public AssetBundleMaster GetById(string id)
    {
        // For id a"b the condition is id = "a""b", and a null id gives id = "".
        return Load(string.Concat("id", " = ", "\"", (id ?? string.Empty).Replace("\"", "\"\""), "\"")).FirstOrDefault(master => true); 
    }
    
    public IEnumerable<AssetBundleMaster> GetByIds(ICollection<string> ids)
    {
        // Each id is quoted the same way as in GetById and joined with a comma and a space, so ids
        // x and y give id IN ("x", "y").
        return Load("id IN (" + string.Join(", ", ids.Select((n) => "\""+(n ?? string.Empty).Replace("\"", "\"\"")+"\"").ToArray()) + ")");
    }

    public AssetBundleMaster GetByAssetBundleName(string assetBundleName)
    {
        return Load(string.Concat("asset_bundle_name", " = ", "\"", (assetBundleName ?? string.Empty).Replace("\"", "\"\""), "\"")).FirstOrDefault(master => true); 
    }
    
    public IEnumerable<AssetBundleMaster> GetByAssetBundleNames(ICollection<string> assetBundleNames)
    {
        return Load("asset_bundle_name IN (" + string.Join(", ", assetBundleNames.Select((n) => "\""+(n ?? string.Empty).Replace("\"", "\"\"")+"\"").ToArray()) + ")");
    }

    public IEnumerable<AssetBundleMaster> GetByDownloadType(DownloadType type)
    {
        // The enum is cast to its integer value, so download_type is compared against the member's
        // number.
        return Load(string.Concat("download_type", " = ", (int)type));
    }

    /// <summary>
    /// 追加ダウンロードでもステージ依存でもないアセットバンドル情報を返す
    /// </summary>
    /// <returns></returns>
    public IEnumerable<AssetBundleMaster> GetNotAdditionalOrStageDepended()
    {
        // The two inequalities are joined with AND, so rows of either excluded type are dropped
        // and every other download type is kept.
        return Load(string.Concat(
            "download_type", " != ", (int) DownloadType.additional,
            " AND ",
            "download_type", " != ", (int) DownloadType.stage_depended));
    }

    /// <summary>
    /// 全てのAtlasアセットバンドル情報のリストを返す
    /// </summary>
    /// <returns></returns>
    public IEnumerable<AssetBundleMaster> GetAllAtlasAssetBundleNames()
    {
        return Load("asset_bundle_name LIKE '%AB-atlas%'");
    }
    
    /// <summary>
    /// 全てのCharacterアセットバンドル情報のリストを返す
    /// </summary>
    /// <returns></returns>
    public IEnumerable<AssetBundleMaster> GetAllCharacterAssetBundleNames()
    {
        // The three LIKE terms are joined with OR, so a name containing any one of the three
        // fragments matches.
        return Load("asset_bundle_name LIKE '%AB-character-%' OR asset_bundle_name LIKE '%PlayerCommon%' OR asset_bundle_name LIKE '%PlayerSkill%'");
    }
    
    /// <summary>
    /// 全てのEnemyアセットバンドル情報のリストを返す
    /// </summary>
    /// <returns></returns>
    public IEnumerable<AssetBundleMaster> GetAllEnemyAssetBundleNames()
    {
        return Load("asset_bundle_name LIKE '%AB-enemy-%' OR asset_bundle_name LIKE '%EnemyCommon%' OR asset_bundle_name LIKE '%EnemySkill%'");
    }
    
    /// <summary>
    /// 全てのScenarioアセットバンドル情報のリストを返す
    /// </summary>
    /// <returns></returns>
    public IEnumerable<AssetBundleMaster> GetAllScenarioAssetBundleNames()
    {
        return Load("asset_bundle_name LIKE '%Default/ScenarioResources/%'");
    }

    /// <summary>
    /// 全てのScenarioのTextureアセットバンドル情報のリストを返す
    /// </summary>
    /// <returns></returns>
    public IEnumerable<AssetBundleMaster> GetAllScenarioTextureAssetBundleNames()
    {
        return Load("asset_bundle_name LIKE '%Default/ScenarioResources/Texture/%'");
    }

    public IEnumerable<AssetBundleMaster> GetContainWord(string word)
    {
        // The word goes between % wildcards inside single quotes, with single quotes doubled, so
        // the word it's gives asset_bundle_name LIKE '%it''s%'.
        return Load(string.Concat("asset_bundle_name LIKE '%", (word ?? string.Empty).Replace("'", "''"), "%'" ));
    }
}
