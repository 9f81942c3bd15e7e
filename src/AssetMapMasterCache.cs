/*
 * Loads every AssetMapMaster row once through AssetMapMasterConnection and indexes the list
 * positions by id and by asset name. Instance loads on first use, reloads when ForceRefresh is set
 * and clears the flag on each access. Initialize rebuilds everything under the write lock.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Peldaria;

public class AssetMapMasterCache : IMasterCache {

	/// <summary>
	/// Rows in load order; both maps hold positions in this list.
	/// </summary>
	private List<AssetMapMaster> cache;
	private Dictionary<string, int> idMap;
	private Dictionary<string, int> assetNameMap;
	/// <summary>
	/// ReaderWriterLockSlim は、マネージ リソースへのアクセスを同期するために使用される、
	/// 読み取りと書き込みをサポートするロック。
	/// </summary>
	private ReaderWriterLockSlim rwl = new ReaderWriterLockSlim();

	/* Singleton */
	private static AssetMapMasterCache instance;
	public AssetMapMasterCache() { }

	public static bool ForceRefresh { get; set; }

	public static AssetMapMasterCache Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AssetMapMasterCache();
				instance.Initialize();
			}
			else if (ForceRefresh)
			{
				instance.Initialize();
			}
			ForceRefresh = false;
			return instance;
		}
	}

	/* Accessor */
	/// <summary>
	/// 主キーでテレビ部品データ取得。
	/// </summary>
	public AssetMapMaster GetById(string id)
	{
		if (!idMap.ContainsKey(id))
		{
			// A miss is written to Unity's error log and returns null; the batch lookups skip
			// misses without logging.
			Debug.LogError(string.Format("AssetMapMasterCache.GetById: data not found for id = {0}", id));
			return null;
		}
		int index = idMap[id];
		return cache[index];
	}
	/// <summary>
	/// 主キーでテレビ部品データを一括取得。
	/// </summary>
	public IEnumerable<AssetMapMaster> GetByIds(ICollection<string> ids)
	{
		var result = new List<AssetMapMaster>();
		// Distinct collapses repeated ids and unknown ones are dropped, so the result can be
		// shorter than ids.
		foreach (string id in ids.Distinct())
		{
			if (!idMap.ContainsKey(id))
			{
				continue;
			}
			int index = idMap[id];
			result.Add(cache[index]);
		}
		return result.AsEnumerable();
	}
	/// <summary>
	/// アセット名でテレビ部品データ取得。
	/// </summary>
	public AssetMapMaster GetByAssetName(string assetName)
	{
		if (!assetNameMap.ContainsKey(assetName))
		{
			Debug.LogError(string.Format("AssetMapMasterCache.GetById: data not found for assetName = {0}", assetName));
			return null;
		}
		int index = assetNameMap[assetName];
		return cache[index];
	}
	/// <summary>
	/// アセット名でテレビ部品データを一括取得。
	/// </summary>
	public IEnumerable<AssetMapMaster> GetByAssetNames(ICollection<string> assetNames)
	{
		var result = new List<AssetMapMaster>();
		// Same rules as GetByIds: repeats collapse, unknown names are dropped silently.
		foreach (string assetName in assetNames.Distinct())
		{
			if (!assetNameMap.ContainsKey(assetName))
			{
				continue;
			}
			int index = assetNameMap[assetName];
			result.Add(cache[index]);
		}
		return result.AsEnumerable();
	}

	/* Initializer */
	/// <summary>
	/// キャッシュヘの全データロード。
	/// </summary>
	private void Initialize()
	{
		/* 接続の間のみ排他ロック. */
		rwl.EnterWriteLock();
		try
		{
			// Clearing first leaves the fields null if the load fails; a repeated id or asset name
			// makes Dictionary.Add throw, and the finally still releases the lock.
			cache = null;
			idMap = null;
			assetNameMap = null;

			using (var connection = new AssetMapMasterConnection())
			{
				cache = connection.GetAll().ToList<AssetMapMaster>();
			}

			/* インデックス作成. */
			idMap = new Dictionary<string, int>();
			assetNameMap = new Dictionary<string, int>();
			for (int i = 0; i < cache.Count; i++)
			{
				idMap.Add(cache[i].id, i);
				assetNameMap.Add(cache[i].asset_name, i);
			}
		}
		finally
		{
			rwl.ExitWriteLock();
		}
	}

}
