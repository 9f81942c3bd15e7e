/*
 * Applies a defence-down buff from the option data to each target unit, plays the effect at each
 * unit's front node, and then posts the defence-down sound once for the batch.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// キャラクターへの防御力ダウン効果
/// </summary>
public class ActionOptionEnemyDefenceDown : ActionOptionBase
{
    public static readonly long DefenceDownEffect = 1060101090;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionEnemyDefenceDown(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // The defence options write DefenseBuffStatus rather than AttackBuffStatus. Up and
            // down share this call and differ only in the option record, the effect and the sound.
            unit.UnitData.DefenseBuffStatus.Set(option);

            string path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, DefenceDownEffect);
            PlayEffect(path, unit.UnitNode.Front, Vector3.zero);
        }

        // The sound is posted after the loop, so it plays once per Invoke, even with no targets.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayDefDown);
    }
}
