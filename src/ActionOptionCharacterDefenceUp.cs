/*
 * Sets the option as each target's defense buff status and plays the defence-up effect at each
 * unit's bottom node. One defence-up sound is posted after the loop.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;
using System.Collections.Generic;

//エネミー攻撃のキャラクターの防御上昇効果
public class ActionOptionCharacterDefenceUp : ActionOptionBase
{
	public ActionOptionCharacterDefenceUp(ActionOptionData option, List<IQuestUnit> target) : base(option, target) { }

    /// <summary>
    /// Effect id that EffectFileSystem resolves to a bundle prefab path.
    /// </summary>
    public static readonly long DefenceUpEffect = 1030101130L;

    public override void Invoke()
	{
        foreach (var unit in target)
        {
            unit.UnitData.DefenseBuffStatus.Set(option);

            string effectPath = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, DefenceUpEffect);
            PlayEffect(effectPath, unit.UnitNode.Bottom, Vector3.zero);
        }
        // Posted once per Invoke, even when the target list is empty.
        SoundManager.Instance.PostEvent(Se.Quest.Status.PlayDefUp);
    }
}
