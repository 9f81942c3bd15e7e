/*
 * Deals damage taken as a percentage of the party's current HP and splits it evenly across all
 * targets.
 */
using System.Collections.Generic;

/// <summary>
/// 指定した％ダメージの攻撃効果（現在HP）
/// </summary>
public class ActionOptionPercentAttackBaseNow : ActionOptionAttack
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    /// <param name="enemy">攻撃をする敵</param>
    public ActionOptionPercentAttackBaseNow(ActionOptionData option, List<IQuestUnit> target, QuestEnemyUnit enemy)
        : base(option, target, enemy) { }

    public override void Invoke()
    {
        // The damage comes from the shared battle info's current HP and is split with integer
        // division. If PercentDamage returns 100 for 3 targets, each takes 33. The target list
        // must not be empty.
        int damage = QuestDamageManager.Instance.PercentDamage(QuestDamageManager.Instance.BattleInfo.CurrentHP, option.Value) / target.Count;

        foreach (IQuestUnit unit in target)
        {
            unit.Damage(damage, enemy);
            // Damage sums the per-target amounts, so it ends at the share times the target count
            // (99 in the example above).
            Damage += damage;
        }
    }
}
