/*
 * Gives each target an abnormal-status protection buff, plays the protection effect at the unit's
 * front node, and posts the protect sound once. It plays at a different node, and with a different
 * effect ID, than ActionOptionStatusProtect.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// キャラクター異常状態耐性バフ
/// </summary>
public class ActionOptionEnemyStatusProtect : ActionOptionBase
{
    /// <summary> 異常状態耐性のエフェクトID </summary>
    public static readonly long StatusProtectEffect = 1060101130;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionEnemyStatusProtect(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // Value and Turn are passed separately here. The attack and defence options instead
            // hand the whole option record to Set.
            unit.UnitData.ProtectAbnormalStatus.Set(option.Value, option.Turn);

            string path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, StatusProtectEffect);
            PlayEffect(path, unit.UnitNode.Front, Vector3.zero);
        }

        // The sound is posted once per Invoke, even with no targets.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayProtectStatus);
    }
}
