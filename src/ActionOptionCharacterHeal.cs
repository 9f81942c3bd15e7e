/*
 * Heals each target by a fraction of its own max HP and plays the heal effect at its bottom node.
 * One heal sound is posted after the loop.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;
using System.Collections.Generic;

//エネミー攻撃のキャラクター回復効果
public class ActionOptionCharacterHeal : ActionOptionBase
{
	public ActionOptionCharacterHeal(ActionOptionData option, List<IQuestUnit> target) : base(option, target) { }

    /// <summary>
    /// Effect id that is also reused by ActionOptionCharacterDrain.
    /// </summary>
    public static readonly long HealEffect = 1030101060L;

    public override void Invoke()
	{
        foreach (var unit in target)
        {
            // The product is truncated: MaxHp 1000 with value 0.25 heals 250, and MaxHp 999 with
            // 0.25 heals 249.
            int hp = (int)(unit.MaxHp * option.Value);
            unit.Heal(hp);

            string effectPath = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, HealEffect);
            PlayEffect(effectPath, unit.UnitNode.Bottom, Vector3.zero);
        }
        SoundManager.Instance.PostEvent(Se.Quest.Status.PlayHeal);
	}
}
