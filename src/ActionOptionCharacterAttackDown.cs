/*
 * Sets the option as each target's attack buff status and plays the attack-down effect at each
 * unit's bottom node. One attack-down sound is posted after the loop.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;
using System.Collections.Generic;

//エネミー攻撃のキャラクターの攻撃減少効果
public class ActionOptionCharacterAttackDown : ActionOptionBase
{
	public ActionOptionCharacterAttackDown(ActionOptionData option, List<IQuestUnit> target) : base(option, target) { }

    /// <summary>
    /// Effect id that EffectFileSystem resolves to a bundle prefab path.
    /// </summary>
    public static readonly long AttackDownEffect = 1030101190L;

    public override void Invoke()
	{
        foreach (var unit in target)
        {
            unit.UnitData.AttackBuffStatus.Set(option);

            string effectPath = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, AttackDownEffect);
            PlayEffect(effectPath, unit.UnitNode.Bottom, Vector3.zero);
        }

        // Posted once per Invoke, even when the target list is empty.
        SoundManager.Instance.PostEvent(Se.Quest.Status.PlayAtkDown);
    }
}
