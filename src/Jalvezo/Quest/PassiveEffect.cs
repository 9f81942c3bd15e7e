/*
 * Stores the two raw integers of a passive quest effect together with a float display value. The
 * subclasses scale the display value, gate the effect on the owning unit's HP ratio, or tag it
 * with an add or probability type. Value is set only in the constructors, so Set changes Value1
 * and Value2 but leaves Value and any HP threshold as they were.
 */
using System;

namespace Jalvezo.Quest {
public class PassiveEffectBase 
{
	public PassiveEffectBase(int value1, int value2)
	{
		Value1 = value1;
		Value2 = value2;
		// The default display value is value1 unchanged; subclass constructors overwrite it after
		// this runs.
		Value = value1;
	}

	/// <summary>効果値</summary>
	public int Value1 { get; private set; }
	
	/// <summary>Value2</summary>
	public int Value2 { get; private set; }
	
	/// <summary>表示用効果値</summary>
	public float Value {
		get;
		protected set;
	}

	/// <summary>有効かどうか</summary>
	public virtual bool IsEnable { get { return true; } }

	/// <summary>
	/// Updates only the raw values. Value and border keep what the constructors computed.
	/// </summary>
	public void Set(int value1, int value2)
	{
		Value1 = value1;
		Value2 = value2;
	}
}

class PassiveEffectBuff : PassiveEffectBase {

	/// <summary>
	/// Converts a percent into a ratio for display: value1 = 250 gives Value 2.5.
	/// </summary>
	public PassiveEffectBuff(int value1, int value2) : base (value1, value2)
	{
		// 表示用効果値変換
		this.Value = value1 / 100.0f;
	}
}

/// <summary>
/// Uses the same threshold as its base but inverts the test, so it is active at or below border:
/// with border 0.5, HP 30 of 100 gives 0.3, which is active.
/// </summary>
class PassiveEffectHpLowerBuff : PassiveEffectHpUpperBuff
{
	public PassiveEffectHpLowerBuff(int value1, int value2, IQuestUnit unit) : base(value1, value2, unit) {}

	/// <summary>有効かどうか</summary>
	public override bool IsEnable { get { return ((float)unit.JudgeHp/(float)unit.TotalHp) <= border; } }
}

class PassiveEffectHpUpperBuff : PassiveEffectBase
{
	/// <summary>
	/// Kept so that IsEnable reads the unit's current HP on every call, and the result follows HP
	/// changes.
	/// </summary>
	protected IQuestUnit unit;
	/// <summary>
	/// value1 is the HP threshold in percent and value2 the effect: value1 = 50 and value2 = 120
	/// give border 0.5 and Value 1.2.
	/// </summary>
	protected float border;
	
	/// <summary>
	/// Active while JudgeHp / TotalHp is at or above border, e.g. 60 / 100 = 0.6 with border 0.5.
	/// </summary>
	public PassiveEffectHpUpperBuff(int value1, int value2, IQuestUnit unit) : base(value1, value2) {
		
		// 表示用効果値変換
		this.Value = value2 / 100.0f;

		// 拡張効果範囲計算用にユニットを持つ
		this.unit = unit;

		// 拡張効果範囲値算出
		this.border = value1 / 100.0f;
	}

	/// <summary>有効かどうか</summary>
	public override bool IsEnable { get { return ((float)unit.JudgeHp/(float)unit.TotalHp) >= border; } }
}
	
class PassiveEffectValue : PassiveEffectBase
{
	public PassiveEffectValue(int value1, int value2, QuestValueAddEffectType type): base(value1, value2)
	{
		Type = type;
	}

	/// <summary>追加タイプ</summary>
	public QuestValueAddEffectType Type { get; protected set; }
}
	
class PassiveEffectProbability : PassiveEffectBase
{
	public PassiveEffectProbability(int value1, int value2, QuestProbabiliityType type): base(value1, value2)
	{
		Type = type;
	}
	
	/// <summary>追加タイプ</summary>
	public QuestProbabiliityType Type { get; protected set; }
}
}
