/*
 * Clears abnormal statuses on each target, plays the recovery effect at the unit's bottom node,
 * and posts the status-heal sound once.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// キャラクター異常状態回復効果
/// </summary>
public class ActionOptionStatusHeal : ActionOptionBase
{
    /// <summary> 異常状態回復のエフェクトID </summary>
    public static readonly long StatusHealEffect = 1030101140;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionStatusHeal(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // No option field is read here, so every abnormal status is cleared the same way
            // whatever the option data says.
            unit.UnitData.RefreshAbnormalStatus();

            string path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, StatusHealEffect);
            PlayEffect(path, unit.UnitNode.Bottom, Vector3.zero);
        }

        // The sound is posted once per Invoke, outside the loop.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayHealStatus);
    }
}
