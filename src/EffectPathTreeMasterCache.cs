/*
 * Loads every EffectPathTreeMaster row once and indexes list positions by integer id, so GetById
 * is a dictionary lookup; Instance loads on first use and reloads when ForceRefresh is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Peldaria;

public class EffectPathTreeMasterCache : IMasterCache {

	private List<EffectPathTreeMaster> cache;
	private Dictionary<int, int> idMap;
	/// <summary>
	/// ReaderWriterLockSlim は、マネージ リソースへのアクセスを同期するために使用される、
	/// 読み取りと書き込みをサポートするロック。
	/// </summary>
	private ReaderWriterLockSlim rwl = new ReaderWriterLockSlim();

	/* Singleton */
	private static EffectPathTreeMasterCache instance;
	public EffectPathTreeMasterCache() { }

	public static bool ForceRefresh { get; set; }

	public static EffectPathTreeMasterCache Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new EffectPathTreeMasterCache();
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
	/// 主キーでエフェクト大分類テーブルデータ取得。
	/// </summary>
	public EffectPathTreeMaster GetById(int id)
	{
		if (!idMap.ContainsKey(id))
		{
			// A missing id is written to Unity's error log and null is returned instead of
			// throwing.
			Debug.LogError(string.Format("EffectPathTreeMasterCache.GetById: data not found for id = {0}", id));
			return null;
		}
		int index = idMap[id];
		return cache[index];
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
			// Clearing first leaves both fields null if the connection or load fails.
			cache = null;
			idMap = null;

			using (var connection = new EffectPathTreeMasterConnection())
			{
				cache = connection.GetAll().ToList<EffectPathTreeMaster>();
			}

			/* インデックス作成. */
			idMap = new Dictionary<int, int>();
			for (int i = 0; i < cache.Count; i++)
			{
				// A repeated id makes Dictionary.Add throw; the finally block still releases the
				// write lock.
				idMap.Add(cache[i].id, i);
			}
		}
		finally
		{
			rwl.ExitWriteLock();
		}
	}
}
