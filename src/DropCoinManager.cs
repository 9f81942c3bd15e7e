/*
 * Pools the coin objects that enemy drops fly: LoadCoins loads the prefab from Resources and
 * empties the pool, Spawn reuses a pooled coin or makes a new one, and Unspawn hides a coin and
 * returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the coin model that enemies drop, loaded once at the quest's start, and reuses the coin
/// objects between drops.
/// </summary>
public class DropCoinManager
{
	private static readonly string CoinPrefabPath = "Default/Prefabs/Quest/DropCoin";

	private static DropCoinManager instance;

	public static DropCoinManager Instance
	{
		get
		{
			if (instance == null)
				instance = new DropCoinManager();
			return instance;
		}
	}

	private GameObject prefab;
	private readonly Stack<GameObject> pool = new Stack<GameObject>();

	public void LoadCoins()
	{
		pool.Clear();
		prefab = Resources.Load<GameObject>(CoinPrefabPath);
	}

	public GameObject Spawn(Transform parent)
	{
		GameObject coin = null;
		// Pooled coins destroyed since Unspawn compare equal to null in Unity, so they are
		// skipped.
		while (coin == null && 0 < pool.Count)
			coin = pool.Pop();
		if (coin == null)
		{
			if (prefab == null)
				LoadCoins();
			// If the prefab still fails to load, an empty object named DropCoin is made instead,
			// so Spawn never returns null.
			coin = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject("DropCoin");
		}
		coin.transform.parent = parent;
		coin.SetActive(true);
		return coin;
	}

	public void Unspawn(GameObject coin)
	{
		if (coin == null)
			return;
		coin.SetActive(false);
		coin.transform.parent = null;
		pool.Push(coin);
	}
}
