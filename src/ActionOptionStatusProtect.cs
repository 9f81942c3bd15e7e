/*
 * Gives each target an abnormal-status protection buff from the option's value and turn count,
 * plays the effect at the unit's bottom node, and posts the protect sound once.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// キャラクター異常状態耐性バフ
/// </summary>
public class ActionOptionStatusProtect : ActionOptionBase
{
    /// <summary> 異常状態耐性のエフェクトID </summary>
    public static readonly long StatusProtectEffect = 1030101180;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionStatusProtect(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // This is the same ProtectAbnormalStatus.Set call the enemy variant makes. Only the
            // effect ID and the anchor node differ from it.
            unit.UnitData.ProtectAbnormalStatus.Set(option.Value, option.Turn);

            string path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, StatusProtectEffect);
            PlayEffect(path, unit.UnitNode.Bottom, Vector3.zero);
        }

        // This sound event is shared with ActionOptionEnemyStatusProtect.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayProtectStatus);
    }
}
