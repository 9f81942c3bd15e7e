/*
 * Loads every EnemyModelManageMaster row once, indexes list positions by integer id, and hands out
 * only each row's json text through GetJson; Instance loads on first use and reloads when
 * ForceRefresh is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Peldaria;

public class EnemyModelManageMasterCache : IMasterCache {

	private List<EnemyModelManageMaster> cache;
	private Dictionary<int, int> idMap;
	/// <summary>
	/// ReaderWriterLockSlim は、マネージ リソースへのアクセスを同期するために使用される、
	/// 読み取りと書き込みをサポートするロック。
	/// </summary>
	private ReaderWriterLockSlim rwl = new ReaderWriterLockSlim();

	/* Singleton */
	private static EnemyModelManageMasterCache instance;
	public EnemyModelManageMasterCache() { }

	public static bool ForceRefresh { get; set; }

	public static EnemyModelManageMasterCache Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new EnemyModelManageMasterCache();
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
	/// 主キーでエネミーモデルデータ取得。
	/// </summary>
	public string GetJson(int id)
	{
		if (!idMap.ContainsKey(id))
		{
			// A missing id is written to Unity's error log and gives null rather than an
			// exception.
			Debug.LogError(string.Format("EnemyModelManageMasterCache.GetById: data not found for id = {0}", id));
			return null;
		}
		int index = idMap[id];
		return cache[index].json;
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
			cache = null;
			// Nulling first means a failed load leaves both fields null.
			idMap = null;

			using (var connection = new EnemyModelManageMasterConnection())
			{
				cache = connection.GetAll().ToList<EnemyModelManageMaster>();
			}

			/* インデックス作成. */
			idMap = new Dictionary<int, int>();
			for (int i = 0; i < cache.Count; i++)
			{
				// A repeated id makes Dictionary.Add throw; the finally block still releases the
				// lock.
				idMap.Add(cache[i].id, i);
			}
		}
		finally
		{
			rwl.ExitWriteLock();
		}
	}
}
