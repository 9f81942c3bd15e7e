/*
 * Applies an attack-up buff from the option data to each target unit, plays the buff effect at
 * each unit's front node, and then posts the attack-up sound once after the loop.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// キャラクターへの攻撃力アップ効果
/// </summary>
public class ActionOptionEnemyAttackUp : ActionOptionBase
{
    public static readonly long AttackUpEffect = 1060101060;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionEnemyAttackUp(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // This is the same AttackBuffStatus.Set call the attack-down option makes. Only the
            // option record passed in, the effect and the sound tell the two apart.
            unit.UnitData.AttackBuffStatus.Set(option);

            string path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, AttackUpEffect);
            PlayEffect(path, unit.UnitNode.Front, Vector3.zero);
        }

        // The sound is posted once per Invoke, even when the target list is empty.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayAtkUp);
    }
}
