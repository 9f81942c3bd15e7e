using System;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// The counter skills a character registered while being hit during the enemies' turn, run one
/// after another when the enemies' turn ends: a counter attack (Value percent of the damage
/// taken), or poison or stun (Value turns) on the enemy that hit.
/// </summary>
public class UnitCounterSkillManager
{
	public enum CounterType
	{
		Attack,
		Poison,
		Stun,
	}

	private class Counter
	{
		public QuestEnemyUnit Enemy;
		public CounterType Type;
		public int Value;
		public int Damage;
	}

	private QuestCharacterUnit unit;

	private readonly List<Counter> counters = new List<Counter>();

	/// <summary>Shows the auto skill that ran.</summary>
	public Action<PassiveCharacterEffect> InvokeHandler { get; set; }

	/// <summary>Called once the registered counters have run.</summary>
	public Action FinishHandler { get; set; }

	public int SkillCount { get { return counters.Count; } }

	public void Init(QuestCharacterUnit unit)
	{
		this.unit = unit;
		counters.Clear();
	}

	public void Add(QuestEnemyUnit enemy, CounterType type, int value, int damage)
	{
		if (enemy == null)
			return;
		counters.Add(new Counter { Enemy = enemy, Type = type, Value = value, Damage = damage });
	}

	/// <summary>Runs the registered counters in order, then the finish handler.</summary>
	public void Invoke()
	{
		if (counters.Count <= 0)
		{
			Finish();
			return;
		}
		Counter counter = counters[0];
		counters.RemoveAt(0);

		if (counter.Enemy == null || counter.Enemy.IsDeterminedToDie)
		{
			Invoke();
			return;
		}

		switch (counter.Type)
		{
			case CounterType.Attack:
				Show(PassiveCharacterEffect.counter);
				int damage = (int)(counter.Damage * (counter.Value / 100f));
				if (damage < 1)
					damage = 1;
				unit.StartAttack(counter.Enemy, damage, Invoke, counters.Count <= 0, true);
				return;
			case CounterType.Poison:
				Show(PassiveCharacterEffect.counter_poison);
				if (!counter.Enemy.Data.IsProtectionAbnormal(QuestProbabiliityType.Poison))
					counter.Enemy.Data.SetAbnormalStatus(QuestProbabiliityType.Poison, counter.Value);
				break;
			case CounterType.Stun:
				Show(PassiveCharacterEffect.counter_stun);
				if (!counter.Enemy.Data.IsProtectionAbnormal(QuestProbabiliityType.Stun))
					counter.Enemy.Data.SetAbnormalStatus(QuestProbabiliityType.Stun, counter.Value);
				break;
		}
		Invoke();
	}

	private void Show(PassiveCharacterEffect effect)
	{
		if (InvokeHandler != null)
			InvokeHandler(effect);
	}

	private void Finish()
	{
		Action handler = FinishHandler;
		FinishHandler = null;
		if (handler != null)
			handler();
	}
}
