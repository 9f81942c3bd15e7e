/*
 * Loads every JobModelManageMaster row once and indexes list positions by the pair of job_m_id and
 * gender, so GetJson returns the json text for one job and gender; Instance loads on first use and
 * reloads when ForceRefresh is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Jackpot;
using Peldaria;

public class JobModelManageMasterCache : IMasterCache {

	private List<JobModelManageMaster> cache;
	/// <summary>
	/// ReaderWriterLockSlim は、マネージ リソースへのアクセスを同期するために使用される、
	/// 読み取りと書き込みをサポートするロック。
	/// </summary>
	private ReaderWriterLockSlim rwl = new ReaderWriterLockSlim();
	private Dictionary<Tuple<int, Gender>, int> idGenderMap;

	/* Singleton */
	private static JobModelManageMasterCache instance;
	public JobModelManageMasterCache() { }

	public static bool ForceRefresh { get; set; }

	public static JobModelManageMasterCache Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new JobModelManageMasterCache();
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
	/// 主キーでジョブモデルファイルマスタデータを取得
	/// </summary>
	public string GetJson(int id, Gender gender)
	{
		// The key is a new object, so finding the stored entry depends on this Tuple type's
		// equality and hash code over id and gender.
		Tuple<int, Gender> key = new Tuple<int, Gender>(id, gender);
		if (!idGenderMap.ContainsKey(key))
		{
			// A missing pair is written to Unity's error log and returns null.
			Debug.LogError(string.Format("AssetMapMasterCache.GetById: data not found for id = {0}, gender = {1}", id, gender.ToString())); ;
			return null;
		}
		int index = idGenderMap[key];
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
			idGenderMap = null;

			using (var connection = new JobModelManageMasterConnection())
			{
				cache = connection.GetAll().ToList<JobModelManageMaster>();
			}

			/* インデックス作成. */
			idGenderMap = new Dictionary<Tuple<int, Gender>, int>();
			for (int i = 0; i < cache.Count; i++)
			{
				// Keyed on job_m_id with gender, so each job can hold one row per gender; a
				// repeated pair makes Dictionary.Add throw.
				idGenderMap.Add(new Tuple<int, Gender>(cache[i].job_m_id, cache[i].gender), i);
			}
		}
		finally
		{
			rwl.ExitWriteLock();
		}
	}
}
