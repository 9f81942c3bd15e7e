/*
 * Heals each target unit by a share of a damage amount fixed at construction. It plays a heal
 * effect at the bottom of every unit, then posts one heal sound after the loop.
 */
using System.Collections.Generic;

using Jalvezo.Common;

/// <summary>
/// ドレイン実行
/// </summary>
public class ActionOptionDrain :　ActionOptionBase
{
    // ダメージ値
    private int damage;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option"></param>
    /// <param name="target"></param>
    /// <param name="damage"></param>
    public ActionOptionDrain(ActionOptionData option, List<IQuestUnit> target, int damage)
		: base(option, target)
	{
        this.damage = damage;
	}

    /// <summary>
    /// オプションを実行
    /// </summary>
    public override void Invoke()
    {
        foreach (var unit in target)
        {
            // ドレインを行います
            var heal = (int)(this.damage * option.Value);
            // The heal is damage times option.Value, truncated toward zero by the int cast; for
            // example, damage 100 with Value 0.5 heals 50.
            unit.Heal(heal);
            // 回復エフェクト再生
            string healEffectPath = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, ActionOptionCharacterHeal.HealEffect);
            PlayEffect(healEffectPath, unit.UnitNode.Bottom, UnityEngine.Vector3.zero);
        }

        // This is posted once after the loop, so the sound still plays when target is empty.
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Status.PlayHeal);
    }
}
