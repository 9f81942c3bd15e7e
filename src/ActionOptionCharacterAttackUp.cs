/*
 * Sets the option as each target's attack buff status and plays the attack-up effect at each
 * unit's bottom node. One attack-up sound is posted after the loop.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;
using System.Collections.Generic;

//エネミー攻撃のキャラクターの攻撃上昇効果
public class ActionOptionCharacterAttackUp : ActionOptionBase
{
	public ActionOptionCharacterAttackUp(ActionOptionData option, List<IQuestUnit> target) : base(option, target) { }

    /// <summary>
    /// Effect id that EffectFileSystem resolves to a bundle prefab path.
    /// </summary>
    public static readonly long AttackUpEffect = 1030101120L;

    public override void Invoke()
	{
        foreach (var unit in target)
        {
            unit.UnitData.AttackBuffStatus.Set(option);

            string effectPath = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, AttackUpEffect);
            PlayEffect(effectPath, unit.UnitNode.Bottom, Vector3.zero);
        }

        // Posted once per Invoke, even when the target list is empty.
        SoundManager.Instance.PostEvent(Se.Quest.Status.PlayAtkUp);
    }
}
