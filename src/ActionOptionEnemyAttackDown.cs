/*
 * Applies an attack-down buff from the option data to each target unit, plays the buff effect at
 * each unit's front node, and then posts the attack-down sound once for the whole batch.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// キャラクターへの攻撃力ダウン効果
/// </summary>
public class ActionOptionEnemyAttackDown : ActionOptionBase
{
    public static readonly long AttackDownEffect = 1060101080;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    public ActionOptionEnemyAttackDown(ActionOptionData option, List<IQuestUnit> target)
        : base(option, target) { }

    /// <summary>
    /// 実行
    /// </summary>
    public override void Invoke()
    {
        foreach (IQuestUnit unit in target)
        {
            // This is the same AttackBuffStatus.Set call the attack-up option makes. The two
            // options differ only in the option record passed in, the effect and the sound.
            unit.UnitData.AttackBuffStatus.Set(option);

            string path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, AttackDownEffect);
            PlayEffect(path, unit.UnitNode.Front, Vector3.zero);
        }

        // The sound is posted outside the loop, so it plays once per Invoke however many targets
        // there are, even when the list is empty.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayAtkDown);
    }
}
