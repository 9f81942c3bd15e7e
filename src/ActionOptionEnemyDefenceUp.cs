/*
 * Applies a defence-up buff from the option data to each target unit, plays the effect at each
 * unit's front node, and then posts the defence-up sound once after all units are done.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// キャラクターへの防御力アップ効果
/// </summary>
public class ActionOptionEnemyDefenceUp : ActionOptionBase
{
    public static readonly long DefenceUpEffect = 1060101070;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionEnemyDefenceUp(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // This is the same DefenseBuffStatus.Set call the defence-down option makes. The
            // option record passed in, the effect and the sound are what set the two apart.
            unit.UnitData.DefenseBuffStatus.Set(option);

            string path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, DefenceUpEffect);
            PlayEffect(path, unit.UnitNode.Front, Vector3.zero);
        }

        // The sound is posted once per Invoke, even when the target list is empty.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayDefUp);
    }
}
