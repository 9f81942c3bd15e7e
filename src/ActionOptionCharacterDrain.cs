/*
 * Heals each target by a share of a damage amount fixed at construction, then plays a heal effect
 * per unit. One heal sound is posted after the loop.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;
using System.Collections.Generic;

//エネミー攻撃のキャラクター吸収効果：攻撃力に応じて回復
public class ActionOptionCharacterDrain : ActionOptionBase
{
    private int damage;
	public ActionOptionCharacterDrain(ActionOptionData option, List<IQuestUnit> target, int damage) : base(option, target) 
    {
        this.damage = damage;
    }

	public override void Invoke()
	{
        foreach (var unit in target)
        {
            // The option value is a multiplier and the result is truncated: damage 120 with value
            // 0.33 heals 39, from 39.6.
            int hp = (int)(damage * option.Value);
            unit.Heal(hp);

            PlayEffect(unit);
        }
        SoundManager.Instance.PostEvent(Se.Quest.Status.PlayHeal);
	}

    /// <summary>
    /// Virtual so a subclass can replace the effect; by default it reuses the heal effect id from
    /// ActionOptionCharacterHeal.
    /// </summary>
    protected virtual void PlayEffect(IQuestUnit unit)
    {
        string effectPath = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, ActionOptionCharacterHeal.HealEffect);
        PlayEffect(effectPath, unit.UnitNode.Bottom, Vector3.zero);
    }
}
