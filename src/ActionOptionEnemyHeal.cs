/*
 * Heals each target by a fraction of its own max HP, plays the heal effect at the unit's front
 * node, and posts the heal sound once. HealEffect is public so that ActionOptionEnemyDrain can
 * play the same effect.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// キャラクター回復効果
/// </summary>
public class ActionOptionEnemyHeal : ActionOptionBase
{
    /// <summary> 回復効果のエフェクトID </summary>
    public static readonly long HealEffect = 1060101010;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionEnemyHeal(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // The heal is a fraction of max HP, truncated by the int cast. Value 0.3 on MaxHp 1000
            // gives 300, and 0.3 on MaxHp 5 gives 1.5, which becomes 1.
            int healValue = (int)(unit.MaxHp * option.Value);
            unit.Heal(healValue);

            string path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, HealEffect);
            PlayEffect(path, unit.UnitNode.Front, Vector3.zero);
        }

        // The sound is posted once per Invoke, outside the loop.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayHeal);
    }
}
