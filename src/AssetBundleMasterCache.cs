/*
 * Loads every AssetBundleMaster row once through AssetBundleMasterConnection into Cache. It builds
 * three indexes of list positions, keyed by id, bundle name and download type, and every lookup
 * method reads through them. Instance creates and loads the cache on first use, reloads it when
 * ForceRefresh is set, and clears the flag on each access. Initialize clears and rebuilds
 * everything while holding the write lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Peldaria;

public class AssetBundleMasterCache : IMasterCache {

	/// <summary>
	/// Rows in load order; every index stores positions into this list, so the list and the maps
	/// must be replaced together.
	/// </summary>
	public List<AssetBundleMaster> Cache { get; private set; }
	private Dictionary<string, int> idMap;
	private Dictionary<string, int> assetBundleNameMap;
	/// <summary>
	/// Each list holds positions in ascending order, since Initialize appends while walking Cache
	/// from front to back.
	/// </summary>
	private Dictionary<DownloadType, List<int>> downloadTypeMap;

	/// <summary>
	/// ReaderWriterLockSlim は、マネージ リソースへのアクセスを同期するために使用される、
	/// 読み取りと書き込みをサポートするロック。
	/// </summary>
	private ReaderWriterLockSlim rwl = new ReaderWriterLockSlim();

	/* Singleton */
	private static AssetBundleMasterCache instance;
	public AssetBundleMasterCache() { }

	public static bool ForceRefresh { get; set; }

	public static AssetBundleMasterCache Instance
	{
		get
		{
			if (instance == null) {
				instance = new AssetBundleMasterCache();
				instance.Initialize();
			} else if (ForceRefresh) {
				instance.Initialize();
			}
			// Cleared on every access, so setting ForceRefresh once causes at most one reload.
			ForceRefresh = false;
			return instance;
		}
	}

	/* Accessor */
	/// <summary>
	/// 主キーでアセットバンドルデータ取得。
	/// </summary>
	public AssetBundleMaster GetById(string id) {
		if (!idMap.ContainsKey(id)) {
			return null;
		}
		int index = idMap[id];
		return Cache[index];
	}
	/// <summary>
	/// 主キーでアセットバンドルデータを一括取得。
	/// </summary>
	public IEnumerable<AssetBundleMaster> GetByIds(ICollection<string> ids) {
		var result = new List<AssetBundleMaster>();
		// Repeats collapse through Distinct and unknown ids are skipped, so ids a, b, a, x with x
		// unknown give a's row then b's row.
		foreach (string id in ids.Distinct()) {
			if (!idMap.ContainsKey(id)) {
				continue;
			}
			int index = idMap[id];
			result.Add(Cache[index]);
		}
		return result.AsEnumerable();
	}
	/// <summary>
	/// アセットバンドル名でアセットバンドルデータ取得。
	/// </summary>
	public AssetBundleMaster GetByAssetBundleName(string assetBundleName) {
		if (!assetBundleNameMap.ContainsKey(assetBundleName)) {
			return null;
		}
		int index = assetBundleNameMap[assetBundleName];
		return Cache[index];
	}
	/// <summary>
	/// アセットバンドル名でアセットバンドルデータを一括取得。
	/// </summary>
	public IEnumerable<AssetBundleMaster> GetByAssetBundleNames(ICollection<string> assetBundleNames) {
		var result = new List<AssetBundleMaster>();
		foreach (string assetBundleName in assetBundleNames.Distinct()) {
			if (!assetBundleNameMap.ContainsKey(assetBundleName)) {
				continue;
			}
			int index = assetBundleNameMap[assetBundleName];
			result.Add(Cache[index]);
		}
		return result.AsEnumerable();
	}
	/// <summary>
	/// DLタイプでアセットバンドルデータを取得。
	/// </summary>
	public IEnumerable<AssetBundleMaster> GetByDownloadType(DownloadType type) {
		var result = new List<AssetBundleMaster>();
		if (downloadTypeMap.ContainsKey(type)) {
			foreach (int index in downloadTypeMap[type]) {
				result.Add(Cache[index]);
			}
		}
		return result.AsEnumerable();
	}
	/// <summary>
	/// タイプ「追加データ」吸うタイプ「途中DL」以外のアセットバンドルデータを取得。
	/// </summary>
	public IEnumerable<AssetBundleMaster> GetNotAdditionalOrStageDepended() {
		var result = new List<AssetBundleMaster>();
		// Rows come out grouped by download type, each group in Cache order.
		foreach (DownloadType type in downloadTypeMap.Keys) {
			if (type == DownloadType.additional || type == DownloadType.stage_depended)
				continue;

			foreach (int index in downloadTypeMap[type]) {
				result.Add(Cache[index]);
			}
		}
		return result.AsEnumerable();
	}
	/// <summary>
	/// アセットバンドル名を走査し、シナリオのテキストであるかどうかを判別する
	/// </summary>
	public IEnumerable<string> GetScenarioTextAssetBundleNames()
	{
		// As an iterator this runs only when enumerated; Contains here is a case-sensitive
		// substring test on the full bundle name.
		foreach (var bundleName in assetBundleNameMap.Keys)
		{
			if (bundleName.Contains("Default/ScenarioResources/Scenarios/")) //Default/ScenarioResources/Scenarios=>シナリオのファイル_テキストデータファイルのみとする
			{
				yield return bundleName;
			}
		}
	}

	/* Initializer */
	/// <summary>
	/// キャッシュヘの全データロード。
	/// </summary>
	private void Initialize() {
		/* 接続の間のみ排他ロック. */
		rwl.EnterWriteLock();
		try {
			// Clearing first means a failed load leaves all four fields null instead of mixing old
			// and new data.
			Cache = null;
			idMap = null;
			assetBundleNameMap = null;
			downloadTypeMap = null;

			using (var connection = new AssetBundleMasterConnection()) {
				Cache = connection.GetAll().ToList<AssetBundleMaster>();
			}

			/* インデックス作成. */
			idMap = new Dictionary<string, int>();
			assetBundleNameMap = new Dictionary<string, int>();
			downloadTypeMap = new Dictionary<DownloadType, List<int>>();
			// Dictionary.Add throws on a repeated id or bundle name; the finally block still
			// releases the write lock.
			for (int i = 0; i < Cache.Count; i++) {
				idMap.Add(Cache[i].id, i);

				assetBundleNameMap.Add(Cache[i].asset_bundle_name, i);

				if (!downloadTypeMap.ContainsKey(Cache[i].download_type)) {
					downloadTypeMap.Add(Cache[i].download_type, new List<int>());
				}
				downloadTypeMap[Cache[i].download_type].Add(i);
			}
		}
		finally {
			rwl.ExitWriteLock();
		}
	}

}
