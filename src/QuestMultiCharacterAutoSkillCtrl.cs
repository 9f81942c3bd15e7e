/*
 * Lazily creates one shared controller that extends the base auto-skill handling for multiplayer
 * quests. Its SetAutoSkill override first runs the base logic, then adds a passive effect to each
 * target unit's PassiveEffectManager according to the effect type.
 */
using Peldaria;
using Jalvezo.Quest;
using System.Collections.Generic;

/// <summary>
/// マルチ用オートスキルの設定を行う
/// </summary>
public class QuestMultiCharacterAutoSkillCtrl : QuestCharacterAutoSkillCtrl
{

    // =====
    // 変数
    // =====
    // ----- シングルトンパターンの実装 -----

    private static QuestMultiCharacterAutoSkillCtrl instance;

    /// <summary>
    /// Because this constructor is public, other code can create instances separate from the shared
    /// one returned by Instance.
    /// </summary>
    public QuestMultiCharacterAutoSkillCtrl()
    {

    }

    public static QuestMultiCharacterAutoSkillCtrl Instance
    {
        get
        {
            // The shared instance is built on the first read and reused by every later read.
            if (instance == null)
            {
                instance = new QuestMultiCharacterAutoSkillCtrl();
            }
            return instance;
        }
    }

    //=====
    // 関数
    //=====

    // オートスキルの設定
    protected override void SetAutoSkill(List<QuestCharacterUnit> targets, PassiveCharacterEffect type, int value1, int value2)
    {
        // The base handling runs first, so the multiplayer effects below are added on top of
        // whatever it applies for the same type.
        base.SetAutoSkill(targets, type, value1, value2);

        // ターゲット
        foreach (var target in targets)
        {
            // Types not listed here add nothing in this override.
            switch (type)
            {
                // This type has no multiplayer-specific effect; any handling of it comes only from
                // the base call.
                case PassiveCharacterEffect.all_chain_atk_rate: // 全ての連鎖の攻撃力上方修正
                    break;
                case PassiveCharacterEffect.chain_atk_rate: // 連鎖の攻撃力上方修正
                    // value1 and value2 are passed through unchanged into the effect.
                    target.Data.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.ChainToChainRate, new PassiveEffectChainValue(value1, value2));
                    break;
                case PassiveCharacterEffect.chain_atk_offset: // 連鎖の補正値
                    target.Data.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.ChainToAttackOffset, new PassiveEffectChainValue(value1, value2));
                    break;
                case PassiveCharacterEffect.chain_to_heal: // 連鎖の回復時に言葉力を増やす
                    target.Data.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.ChainToHeal, new PassiveEffectChainValue(value1, value2));
                    break;
                case PassiveCharacterEffect.chat_cheer: // 歓声の効果アップ
                    // Unlike the chain cases, this uses the generic Value slot, tagged with
                    // ChatToManaburstValue to select its target quantity.
                    target.Data.PassiveEffectManager.Add(UnitPassiveEffectManager.EffectionType.Value, new PassiveEffectValue(value1, value2, QuestValueAddEffectType.ChatToManaburstValue));
                    break;
            }
        }

    }
}
