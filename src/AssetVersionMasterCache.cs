/*
 * Loads every AssetVersionMaster row and indexes it by app_version so GetVersion can turn an app
 * version string into that row's id, loading on first Instance access and again whenever
 * ForceRefresh is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Peldaria;

public class AssetVersionMasterCache : IMasterCache {
	private List<AssetVersionMaster> cache;
	private Dictionary<string, int> appVersionMap;
	/// <summary>
	/// ReaderWriterLockSlim は、マネージ リソースへのアクセスを同期するために使用される、
	/// 読み取りと書き込みをサポートするロック。
	/// </summary>
	private ReaderWriterLockSlim rwl = new ReaderWriterLockSlim();
	
	/* Singleton */
	private static AssetVersionMasterCache instance;
	public AssetVersionMasterCache() { }

	public static bool ForceRefresh { get; set; }

	public static AssetVersionMasterCache Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AssetVersionMasterCache();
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
	public int GetVersion(string appVersion)
	{
		if (!appVersionMap.ContainsKey(appVersion))
		{
			// An unknown app version yields 0; otherwise the row's id is returned, not its
			// position.
			return 0;
		}
		int index = appVersionMap[appVersion];
		return cache[index].id;
	}

	/* Initializer */
	private void Initialize()
	{
		/* 接続の間のみ排他ロック. */
		rwl.EnterWriteLock();
		try
		{
			cache = null;
			// This map is created before the load, so a failed load leaves it empty rather than
			// null.
			appVersionMap = new Dictionary<string, int>();

			using (var connection = new AssetVersionMasterConnection())
			{
				cache = connection.GetAll().ToList<AssetVersionMaster>();
			}

			/* インデックス作成. */
			for (int i = 0; i < cache.Count; i++)
			{
				appVersionMap.Add(cache[i].app_version, i);
			}
		}
		finally
		{
			rwl.ExitWriteLock();
		}
	}
}
