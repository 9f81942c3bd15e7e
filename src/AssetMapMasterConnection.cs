/*
 * Queries asset map master rows by id or asset name, either one value with an equality condition
 * or a collection in one IN condition. Values are double-quoted, with inner double quotes doubled
 * and null taken as empty.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// アセットマップマスターデータのコネクション
/// </summary>
public class AssetMapMasterConnection:MasterConnection<AssetMapMaster>
{
    public AssetMapMaster GetById(string id)
    {
        return Load(string.Concat("id", " = ", "\"", (id ?? string.Empty).Replace("\"", "\"\""), "\"")).FirstOrDefault(master => true); 
    }

    public IEnumerable<AssetMapMaster> GetByIds(ICollection<string> ids)
    {
        // Each entry is quoted as in GetById and joined with ", ", so entries a and b give id IN
        // ("a", "b").
        return Load("id IN (" + string.Join(", ", ids.Select((n) => "\""+(n ?? string.Empty).Replace("\"", "\"\"")+"\"").ToArray()) + ")");
    }

    public AssetMapMaster GetByAssetName(string assetName)
    {
        return Load(string.Concat("asset_name", " = ", "\"", (assetName ?? string.Empty).Replace("\"", "\"\""), "\"")).FirstOrDefault(master => true); 
    }

    public IEnumerable<AssetMapMaster> GetByAssetNames(ICollection<string> assetNames)
    {
        return Load("asset_name IN (" + string.Join(", ", assetNames.Select((n) => "\""+(n ?? string.Empty).Replace("\"", "\"\"")+"\"").ToArray()) + ")");
    }
}
