/*
 * Static helpers for power-up costs, using two tunable values from ConstantManager.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using UnityEngine;

/// <summary>
/// パワーアップに関する計算を提供するメソッドを集めたクラス。
/// </summary>
public static class PowerupUtil
{
	private const string CoinRateKey    = "JOB_ITEM_GETEXP_COIN_RATE";
	private const string ExpPerStoneKey = "JOB_STONE_TO_EXP";

	/// <summary>
	/// 現在の強化合成アイテムの選択情報から必要となるコインを計算する。
	/// </summary>
	/// <returns>計算して出た値</returns>
	public static int CalcNecessaryCoin(IEnumerable<ItemCell> items)
	{
		// Only powerup-type items count, each as its first effect value times the selected count.
		// For example, values 100 and 50 with counts 2 and 1 give 250, and a rate constant of 120,
		// read as a percentage, gives FloorToInt(300.0) = 300.
		int baseCoin = items.Where(cell => cell.Master.effect_type == ItemEffectType.powerup)
		                    .Select(cell => cell.Master.GetEffectValue(0) * cell.SelectedCount)
		                    .Sum();
		
		int result = Mathf.FloorToInt(baseCoin * (ConstantManager.GetValue(CoinRateKey) / 100.0f));
		return result;
	}

	/// <summary>
	/// 経験値から変換に必要な精霊石の個数を計算する。
	/// </summary>
	/// <returns>計算して出た値</returns>
	public static int CalcNecessaryStone(int exp)
	{
		// Rounds up, so a partial stone still counts: 250 exp at 100 exp per stone is 2.5, which
		// becomes 3 stones; 0 exp gives 0.
		int result = Mathf.CeilToInt((float)exp / (float)ConstantManager.GetValue(ExpPerStoneKey));
		return result;
   	}
}
