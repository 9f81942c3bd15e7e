/*
 * Marks all six master caches for reload; each one actually reloads on its next Instance access,
 * not during RefreshAll.
 */
using Peldaria;

public static class MasterCacheManager {
    /// <summary>
    /// マスターキャッシュデータを全部リフレッシュする処理
    /// </summary>
    public static void RefreshAll()
    {
        AssetBundleMasterCache.ForceRefresh = true;
        AssetMapMasterCache.ForceRefresh = true;
        AssetVersionMasterCache.ForceRefresh = true;
        EffectPathTreeMasterCache.ForceRefresh = true;
        EnemyModelManageMasterCache.ForceRefresh = true;
        JobModelManageMasterCache.ForceRefresh = true;
    }
}
