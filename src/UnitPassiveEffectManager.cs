using System.Collections.Generic;
using Jalvezo.Quest;

/// <summary>
/// A unit's passive (auto skill) effects, grouped by how they act: attack and defence rates,
/// added values, probability rolls and the chain-dependent bonuses of the chain's first unit.
/// </summary>
public class UnitPassiveEffectManager
{
	public enum EffectionType
	{
		Attack,
		Defense,
		Value,
		Probability,
		ChainToChainRate,
		ChainToAttackOffset,
		ChainToHeal,
	}

	private IUnit unit;

	private readonly Dictionary<EffectionType, List<PassiveEffectBase>> effects = new Dictionary<EffectionType, List<PassiveEffectBase>>();

	public void Init(IUnit unit)
	{
		this.unit = unit;
		ClearEffects();
	}

	public void ClearEffects()
	{
		effects.Clear();
	}

	public void Add(EffectionType type, PassiveEffectBase effect)
	{
		GetList(type).Add(effect);
	}

	/// <summary>
	/// Keeps one effect of the same added-value kind: the one with the larger Value1.
	/// </summary>
	public void AddLargerValue1(EffectionType type, PassiveEffectBase effect)
	{
		List<PassiveEffectBase> list = GetList(type);
		for (int i = 0; i < list.Count; i++)
		{
			if (IsSameKind(list[i], effect))
			{
				if (list[i].Value1 < effect.Value1)
					list[i] = effect;
				return;
			}
		}
		list.Add(effect);
	}

	/// <summary>Sets the unit's passive attack rate: the sum of the enabled attack effects.</summary>
	public void CalculateAttackRate()
	{
		unit.UnitData.AttackRate = SumValue(EffectionType.Attack);
	}

	/// <summary>Sets the unit's passive defence rate: the sum of the enabled defence effects.</summary>
	public void CalculateDefenseRate()
	{
		unit.UnitData.DefenseRate = SumValue(EffectionType.Defense);
	}

	/// <summary>The sum of Value1 of the enabled added-value effects of that kind.</summary>
	public int CalculateValue(QuestValueAddEffectType type)
	{
		int sum = 0;
		foreach (PassiveEffectBase effect in GetList(EffectionType.Value))
		{
			PassiveEffectValue value = effect as PassiveEffectValue;
			if (value != null && value.Type == type && value.IsEnable)
				sum += value.Value1;
		}
		return sum;
	}

	/// <summary>
	/// Rolls the probability effects of a kind: their Value1 (percent) added up with addRate is the
	/// chance that random (0 to 99) falls under. On success gives the largest Value2 of those effects
	/// (the effect's strength: drain percent, counter turns or rate), 0 when only addRate counted;
	/// on failure -1.
	/// </summary>
	public int Dicision(QuestProbabiliityType type, int random, int addRate)
	{
		int rate = addRate;
		int value = 0;
		foreach (PassiveEffectBase effect in GetList(EffectionType.Probability))
		{
			PassiveEffectProbability probability = effect as PassiveEffectProbability;
			if (probability == null || probability.Type != type || !probability.IsEnable)
				continue;
			rate += probability.Value1;
			if (value < probability.Value2)
				value = probability.Value2;
		}
		return random < rate ? value : -1;
	}

	/// <summary>
	/// Chain bonuses reached by the current chain: Value1 percent of chain rate and Value1 of
	/// attack offset, given to the damage calculation.
	/// </summary>
	public void CalculateChainToBuffs()
	{
		QuestDamageManager.Instance.ChainAutoSkillChainRate = SumValue1(EffectionType.ChainToChainRate) / 100f;
		QuestDamageManager.Instance.ChainAutoSkillAttackOffset = SumValue1(EffectionType.ChainToAttackOffset);
	}

	/// <summary>The heal given by the chain heal effects the current chain reaches.</summary>
	public int CalculateChainToHeal()
	{
		return SumValue1(EffectionType.ChainToHeal);
	}

	private List<PassiveEffectBase> GetList(EffectionType type)
	{
		List<PassiveEffectBase> list;
		if (!effects.TryGetValue(type, out list))
		{
			list = new List<PassiveEffectBase>();
			effects.Add(type, list);
		}
		return list;
	}

	private float SumValue(EffectionType type)
	{
		float sum = 0f;
		foreach (PassiveEffectBase effect in GetList(type))
		{
			if (effect.IsEnable)
				sum += effect.Value;
		}
		return sum;
	}

	private int SumValue1(EffectionType type)
	{
		int sum = 0;
		foreach (PassiveEffectBase effect in GetList(type))
		{
			if (effect.IsEnable)
				sum += effect.Value1;
		}
		return sum;
	}

	private static bool IsSameKind(PassiveEffectBase a, PassiveEffectBase b)
	{
		if (a.GetType() != b.GetType())
			return false;
		PassiveEffectValue va = a as PassiveEffectValue;
		PassiveEffectValue vb = b as PassiveEffectValue;
		if (va != null && vb != null)
			return va.Type == vb.Type;
		PassiveEffectProbability pa = a as PassiveEffectProbability;
		PassiveEffectProbability pb = b as PassiveEffectProbability;
		if (pa != null && pb != null)
			return pa.Type == pb.Type;
		return true;
	}
}
