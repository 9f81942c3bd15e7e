/*
 * Builds the resource path of a texture atlas prefab by choosing a folder under Default/Atlas from
 * substrings of the atlas name. The checks run in order and the first match wins, so a name
 * containing both "acce_thum" and "party_chara_atlas" goes to the accessory folder. Names that
 * match none, and "download_effect_part" names, stay directly under Default/Atlas. For
 * ResourceFormat.Bundle the path is converted by BundlePathTool; any other format returns it as
 * is.
 */
using Jalvezo.Utils;

namespace Jalvezo.Common {
    public static class AtlasFileSystem {
        static readonly string subPrefix = "Default/Atlas";
        static readonly string thumbnailPrefix = "Thumbnail";
        public static string GetPrefabPath(ResourceFormat format, string atlasName) {
            string thumbnailTypePrefix = subPrefix;
            // atlasName must be non-null, because Contains is called on it.
            if (atlasName.Contains("acce_thum")) {
                thumbnailTypePrefix = File.CombinePaths(subPrefix,
                                                        thumbnailPrefix,
                                                        "Accessory");
            } else if(atlasName.Contains("chara_thum")) {
                thumbnailTypePrefix = File.CombinePaths(subPrefix,
                                                        thumbnailPrefix,
                                                        "Character");
            } else if(atlasName.Contains("item_thum")) {
                thumbnailTypePrefix = File.CombinePaths(subPrefix,
                                                        thumbnailPrefix,
                                                        "Item");
            } else if(atlasName.Contains("job_back_thum") ||
                      atlasName.Contains("job_front_thum")) {
                thumbnailTypePrefix = File.CombinePaths(subPrefix,
                                                        thumbnailPrefix,
                                                        "Job");
            } else if (atlasName.Contains("download_effect_part")) {
                thumbnailTypePrefix = subPrefix;
            } else if (atlasName.Contains("party_chara_atlas")) {
                thumbnailTypePrefix = File.CombinePaths(subPrefix, "PartyCharacter");
            }
                
            // Example: "item_thum_01" combines Default/Atlas, Thumbnail, Item and the name itself
            // through File.CombinePaths.
            string prefabPath = File.CombinePaths(thumbnailTypePrefix, atlasName);
            if (format == ResourceFormat.Bundle) {
                return BundlePathTool.GetPrefabBundlePathFormat(prefabPath);
            }
            return prefabPath;
        }
    }
}
