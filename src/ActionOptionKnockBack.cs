/*
 * Deals knockback damage to each target as a fraction of its max HP. By default the damage is
 * capped so that it cannot bring a unit to zero HP.
 */
using System.Collections.Generic;

/// <summary>
/// キャラクターのノックバック効果
/// </summary>
public class ActionOptionKnockBack : ActionOptionBase
{
    /// <summary>
    /// This is true by default. When it is false, the damage is applied uncapped.
    /// </summary>
    private bool isSafetyLife;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionKnockBack(ActionOptionData option, List<IQuestUnit> target, bool isSafetyLife = true)
        : base(option, target)
    {
        this.isSafetyLife = isSafetyLife;
    }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // ノックバックダメージ
            int damage = (int)(unit.MaxHp * option.Value);
            if (isSafetyLife)
            {
                // When the damage would reach or pass current HP, it is cut to CurrentHp - 1. For
                // example, MaxHp 1000, Value 0.5 and CurrentHp 300 give 500, which is cut to 299
                // and leaves 1 HP.
                damage = (damage >= unit.CurrentHp) ? unit.CurrentHp - 1 : damage;
            }
            // Null is passed as the source because this option holds no attacking unit.
            unit.Damage(damage, null);
        }
    }
}
