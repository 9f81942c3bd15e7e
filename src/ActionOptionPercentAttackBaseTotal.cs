/*
 * Deals damage taken as a percentage of the party's total HP and splits it evenly across all
 * targets.
 */
using System.Collections.Generic;

/// <summary>
/// 指定した％ダメージの攻撃効果（総HP）
/// </summary>
public class ActionOptionPercentAttackBaseTotal : ActionOptionAttack
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    /// <param name="enemy">攻撃をする敵</param>
    public ActionOptionPercentAttackBaseTotal(ActionOptionData option, List<IQuestUnit> target, QuestEnemyUnit enemy)
        : base(option, target, enemy) { }

    public override void Invoke()
    {
        // This works like the current-HP variant but is based on BattleInfo.TotalHP. If
        // PercentDamage returns 200 for 3 targets, each takes 66. An empty target list makes the
        // division throw.
        int damage = QuestDamageManager.Instance.PercentDamage(QuestDamageManager.Instance.BattleInfo.TotalHP, option.Value) / target.Count;

        foreach (IQuestUnit unit in target)
        {
            // The total is added before the unit is damaged. The result matches the current-HP
            // variant, which adds afterwards.
            Damage += damage;
            unit.Damage(damage, enemy);
        }
    }
}
