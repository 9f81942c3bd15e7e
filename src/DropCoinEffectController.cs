using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coins dropped by an enemy: a few coins leave the emitter one after another and fly to the coin
/// counter; each arrival adds its share of the coins, and after the last one the effect ends.
/// </summary>
public class DropCoinEffectController : MonoBehaviour
{
	private static readonly int MaxCoinObjects = 5;
	private static readonly float Interval = 0.1f;
	private static readonly float MoveTime = 0.5f;

	/// <summary>Where the coins start.</summary>
	public GameObject Emitter { get; set; }

	private class Coin
	{
		public GameObject Object;
		public int Amount;
		public float Start;
		public Vector3 From;
	}

	private readonly List<Coin> coins = new List<Coin>();
	private Vector3 endPoint;
	private Action<int> coinAnimationEndHandler;
	private Action endHandler;
	private float elapsed;
	private bool isPlaying;

	public void DropStart(int coin, Vector3 endPoint, Action<int> coinAnimationEndHandler, Action endHandler)
	{
		this.endPoint = endPoint;
		this.coinAnimationEndHandler = coinAnimationEndHandler;
		this.endHandler = endHandler;
		this.elapsed = 0f;

		Vector3 from = (Emitter != null ? Emitter : gameObject).transform.position;
		int count = Mathf.Clamp(coin, 1, MaxCoinObjects);
		for (int i = 0; i < count; i++)
		{
			// The coins share the amount; the first ones take the remainder.
			int amount = coin / count + (i < coin % count ? 1 : 0);
			GameObject obj = DropCoinManager.Instance.Spawn(transform);
			obj.transform.position = from;
			coins.Add(new Coin { Object = obj, Amount = amount, Start = i * Interval, From = from });
		}
		isPlaying = true;
	}

	void Update()
	{
		if (!isPlaying)
			return;
		elapsed += Time.deltaTime;
		for (int i = coins.Count - 1; i >= 0; i--)
		{
			Coin coin = coins[i];
			float rate = Mathf.Clamp01((elapsed - coin.Start) / MoveTime);
			coin.Object.transform.position = Vector3.Lerp(coin.From, endPoint, rate);
			if (rate < 1f)
				continue;
			coins.RemoveAt(i);
			DropCoinManager.Instance.Unspawn(coin.Object);
			if (coinAnimationEndHandler != null)
				coinAnimationEndHandler(coin.Amount);
		}
		if (0 < coins.Count)
			return;
		isPlaying = false;
		if (endHandler != null)
			endHandler();
		Destroy(gameObject);
	}
}
