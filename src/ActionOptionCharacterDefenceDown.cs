/*
 * Sets the option as each target's defense buff status and plays the defence-down effect at each
 * unit's bottom node. One defence-down sound is posted after the loop.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;
using System.Collections.Generic;

//エネミー攻撃のキャラクターの防御減少効果
public class ActionOptionCharacterDefenceDown : ActionOptionBase
{
	public ActionOptionCharacterDefenceDown(ActionOptionData option, List<IQuestUnit> target) : base(option, target) { }

    /// <summary>
    /// Effect id that EffectFileSystem resolves to a bundle prefab path.
    /// </summary>
    public static readonly long DefenceDownEffect = 1030101200L;

    public override void Invoke()
	{
        foreach (var unit in target)
        {
            unit.UnitData.DefenseBuffStatus.Set(option);

            string effectPath = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, DefenceDownEffect);
            PlayEffect(effectPath, unit.UnitNode.Bottom, Vector3.zero);
        }

        // Posted once per Invoke, even when the target list is empty.
        SoundManager.Instance.PostEvent(Se.Quest.Status.PlayDefDown);
    }
}
