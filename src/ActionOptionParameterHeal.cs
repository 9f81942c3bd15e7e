/*
 * Removes debuffs from each target using the option's turn count, plays the effect at the unit's
 * bottom node, and posts one sound after all targets.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// キャラクターデバフ解除状態
/// </summary>
public class ActionOptionParameterHeal : ActionOptionBase
{
    /// <summary> デバフ解除のエフェクトID </summary>
    public static readonly long ParameterHealEffect = 1030101170;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionParameterHeal(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // Only option.Turn is read here. How HealDebuff uses that value is decided inside
            // UnitData.
            unit.UnitData.HealDebuff(option.Turn);

            string path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, ParameterHealEffect);
            // The effect is anchored at Bottom, like the other non-enemy options, while the enemy
            // buff options use Front.
            PlayEffect(path, unit.UnitNode.Bottom, Vector3.zero);
        }

        // The sound is posted once per Invoke, even when the list is empty.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayProtectDebuf);
    }
}
