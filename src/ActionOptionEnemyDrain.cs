using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// キャラクターバフドレイン
/// </summary>
public class ActionOptionEnemyDrain : ActionOptionCharacterDrain
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="option">オプション情報</param>
    /// <param name="target">対象ユニット</param>
    /// <param name="damage">ダメージ量</param>
    public ActionOptionEnemyDrain(ActionOptionData option, List<IQuestUnit> target, int damage)
        : base(option, target, damage) { }

    /// <summary>
    /// エフェクトを再生する
    /// </summary>
    /// <param name="unit">ユニット</param>
    protected override void PlayEffect(IQuestUnit unit)
    {
        // The heal effect ID is reused, so a drain looks the same as a plain heal; the sound and
        // HP logic come from the base class.
        string path = EffectFileSystem.GetPrefabPath(ResourceFormat.Bundle, ActionOptionEnemyHeal.HealEffect);
        PlayEffect(path, unit.UnitNode.Front, Vector3.zero);
    }
}
