/*
 * Collects possible causes of a quest defeat as localization keys and shows one of them as a tip.
 * A single shared instance, reached through Instance and dropped by Release, holds the state. Init
 * loads the stage's recommended job and target turn and empties the reason list. During play,
 * RegisterOperation and UseManaburst record how the player played. On defeat, JudgeDeadReason and
 * JudgeUnitAbnormal append a key for every shortfall found in the party, enemies and panels.
 * ShowDeadReasonTips then picks one collected key at random, or a generic message when none was
 * collected, and opens it as a toast.
 */
using Peldaria;
using Jalvezo.Common;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームオーバー原因判定管理クラス.
/// </summary>
public class DeadCauseManager
{
    /// <summary>
    /// 基準パネル消滅数.
    /// </summary>
    private static readonly int BorderPanelCount = 25;

    /// <summary>
    /// 基準連鎖数.
    /// </summary>
    private static readonly int BorderChainCount = 10;

    /// <summary>
    /// 基準確率アップ率.
    /// </summary>
    private static readonly float BorderPercent = 2.5f;

    /// <summary>
    /// 基準レアリティ.
    /// </summary>
    private static readonly int BorderRarity = 5;

    /// <summary>
    /// 基準HP倍率.
    /// </summary>
    private static readonly float BorderHpRate = 1.25f;

    /// <summary>
    /// 基準おすすめ人数.
    /// </summary>
    private static readonly int BorderRecommendJobCount = 2;

    /// <summary>
    /// 基準共通文数.
    /// </summary>
    private static readonly int CommonMessageConut = 4;

    /// <summary>
    /// インスタンス.
    /// </summary>
    private static DeadCauseManager instance;

    /// <summary>
    /// リカバリ内容配列.
    /// </summary>
    private List<string> reasons = new List<string>();

    /// <summary>
    /// おすすめ職業.
    /// </summary>
    private JobKind recommendJobKind = JobKind.attacker;

    /// <summary>
    /// クエストターン数.
    /// </summary>
    private int targetTurn = 0;

    /// <summary>
    /// マナバーストを使用したかどうか.
    /// </summary>
    private bool isUseManaburst = false;

    /// <summary>
    /// シングル・マルチの判定フラグ.
    /// </summary>
    private bool isSingle = true;

    /// <summary>
    /// プレイヤー操作が悪いと思われるかどうか.
    /// </summary>
    private bool isPlayerSkillLow = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeadCauseManager" /> class.
    /// </summary>
    public DeadCauseManager()
    {
    }

    /// <summary>
    /// インスタンス.
    /// </summary>
    public static DeadCauseManager Instance
    {
        get
        {
            // Created on first access; every later access returns the same object until Release
            // sets the field back to null.
            if (instance == null)
            {
                instance = new DeadCauseManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Dropping the instance is the only shown way to reset isPlayerSkillLow and isUseManaburst:
    /// the next Instance access builds a new object with the field defaults, which are skill low
    /// true, burst unused and an empty reason list.
    /// </summary>
    public static void Release()
    {
        instance = null;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="info">クエスト情報.</param>
    /// <param name="isSingle">シングル・マルチの判定フラグ.</param>
    public void Init(QuestStageStartInfo info, bool isSingle)
    {
        // Stored before the master lookup, so the single/multi flag is set even when the lookup
        // below finds no row.
        this.isSingle = isSingle;
        using (QuestStageConstMasterConnection constMaster = new QuestStageConstMasterConnection())
        {
            // Looks up the stage constants by stage, area and difficulty; the connection is
            // disposed when the using block ends.
            QuestStageConstMaster questConstMaster = constMaster.GetByGeo(info.stage_id, info.area_id, info.difficulty);
            // With no matching row the method returns here, so the recommended job and target turn
            // keep their previous values and the reason list is not cleared.
            if (questConstMaster == null)
            {
                return;
            }
            this.recommendJobKind = questConstMaster.recommended_job;
            this.targetTurn = questConstMaster.target_turn;
        }
        // Clearing goes through the static instance field, so Init expects to be called on the
        // object returned by Instance.
        instance.ClearReason();
    }

    /// <summary>
    /// ゲームオーバー時の原因を表示する.
    /// </summary>
    /// <param name="closeEvent">クローズイベント.</param>
    public void ShowDeadReasonTips(System.Action closeEvent)
    {
        string message = string.Empty;
        if (this.reasons.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so with 3 collected keys the
            // index is 0, 1 or 2; a key added twice is twice as likely to be shown.
            message = this.reasons[Random.Range(0, this.reasons.Count)];
        }
        else
        {
            // With no collected key a generic message is built: Range(0, 4) gives 0 to 3, and
            // adding one yields a suffix of 1 to 4 after CommonPrefix.
            message = DictionaryKeys.QuestDeadReason.CommonPrefix + (Random.Range(0, DeadCauseManager.CommonMessageConut) + 1);
        }
        // Both branches hold a dictionary key, which is translated only here at display time.
        Toast.Open(Localizer.Translate(message), closeEvent, true, null);
    }

    /// <summary>
    /// 敗北原因判定.
    /// </summary>
    /// <param name="units">使用キャラクター.</param>
    /// <param name="enemies">エネミー.</param>
    /// <param name="panels">消滅確認用パネル.</param>
    /// <param name="hp">ダメージ予想最大値.</param>
    /// <param name="turn">経過パズルターン数.</param>
    public void JudgeDeadReason(List<QuestCharacterUnit> units, List<List<QuestEnemyUnit>> enemies, List<QuestPanel> panels, int hp, int turn)
    {
        // Enemy waves arrive as a list of lists; they are flattened so JudgeHpLower can scan every
        // enemy in one pass.
        List<QuestEnemyUnit> enemy = new List<QuestEnemyUnit>();
        foreach (List<QuestEnemyUnit> itemEnemy in enemies)
        {
            enemy.AddRange(itemEnemy);
        }
        // Each judge appends its own keys and none of them clears the list, so it grows with every
        // call until ClearReason runs in Init.
        this.JudgeAttackLower(units, turn);
        this.JudgeHpLower(units, enemy, hp);
        this.JudgeAbnormalStatus(panels);
        this.JudgePlayerSkillLower();
        this.JudgeStatusLower(units);

        //シングルだった場合
        if (this.isSingle == true)
        {
            // Added on every call in single play, alongside whatever the judges found.
            this.reasons.Add(DictionaryKeys.QuestDeadReason.SinglePlay);
        }
    }

    /// <summary>
    /// 異常によるゲームオーバー判定.
    /// </summary>
    /// <param name="units">ユニット一覧.</param>
    public void JudgeUnitAbnormal(List<QuestCharacterUnit> units)
    {
        bool check = false;
        // Adds AbnormalStatus once when at least one unit is abnormal, however many are; it is not
        // called from JudgeDeadReason, so the caller invokes it separately.
        foreach (QuestCharacterUnit item in units)
        {
            if (true == item.Data.IsAbnormal)
            {
                check = true;
            }
        }
        if (true == check)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.AbnormalStatus);
        }
    }

    /// <summary>
    /// 操作情報登録.
    /// </summary>
    /// <param name="panel">消したパネル数.</param>
    /// <param name="chain">連鎖数.</param>
    /// <param name="percent">確率アップ時の最大倍率.</param>
    public void RegisterOperation(int panel, int chain, float percent)
    {
        // Once any operation has reached a threshold the flag stays false, and later calls return
        // at once.
        if (false == this.isPlayerSkillLow)
        {
            return;
        }

        //判定
        if (DeadCauseManager.BorderPanelCount <= panel
            || DeadCauseManager.BorderChainCount <= chain
            || DeadCauseManager.BorderPercent <= percent)
        {
            // Any one threshold is enough: 25 panels with a 3 chain clears the flag, while 24
            // panels, a 9 chain and a 2.4 rate leave it set.
            this.isPlayerSkillLow = false;
        }
    }

    /// <summary>
    /// マナバーストを使用したことを登録.
    /// </summary>
    public void UseManaburst()
    {
        // Only ever set to true here; a new instance after Release is what brings it back to
        // false.
        this.isUseManaburst = true;
    }

    /// <summary>
    /// リカバリ項目をクリア.
    /// </summary>
    private void ClearReason()
    {
        // Recreates the list if it was null, otherwise empties it in place.
        if (instance.reasons == null)
        {
            instance.reasons = new List<string>();
        }
        else
        {
            instance.reasons.Clear();
        }
    }

    /// <summary>
    /// 攻撃力を上昇させられない場合の処理.
    /// </summary>
    /// <param name="units">ユニット一覧.</param>
    /// <param name="turn">経過パズルターン数.</param>
    private void JudgeAttackLower(List<QuestCharacterUnit> units, int turn)
    {
        //クリアターン数を超えていない場合
        if (this.targetTurn > turn)
        {
            // Attack checks run only once the elapsed turns reach the target. With target_turn 10,
            // turn 9 skips everything below, including the recommended job check, while turn 10
            // runs it.
            return;
        }

        //攻撃力を増加させるアクセサリがあるか
        bool hasAttackUpAccessory = false;

        //自動スキルで攻撃力増加があるか
        bool hasAttackUpAutoSkill = false;

        //アクションスキルで攻撃力増加があるか
        bool hasAttackUpActionSkill = false;

        //おすすめ人数
        int count = 0;
        // The flags record whether any unit in the party has each kind of attack boost, not
        // whether every unit has one.
        foreach (QuestCharacterUnit item in units)
        {
            // Units without an accessory skip this part. For a unit with one, the second effect is
            // checked only when the first is not an attack boost, and EffectMaster is read without
            // a null check.
            if (null != item.Data.Accessory)
            {
                //アクセサリ1で攻撃力増加
                if (true == this.IsMatchTypeAttack(item.Data.Accessory.MasterData.EffectMaster.effect_type))
                {
                    hasAttackUpAccessory = true;
                }

                //アクセサリ2で攻撃力増加
                else if ((null != item.Data.Accessory.MasterData.EffectMaster2)
                    && (true == this.IsMatchTypeAttack(item.Data.Accessory.MasterData.EffectMaster2.effect_type)))
                {
                    hasAttackUpAccessory = true;
                }
            }

            //自動スキルで攻撃力増加がある
            if (true == this.IsMatchTypeAttack(item.Data.AutoSkill.EffectMaster.effect_type))
            {
                hasAttackUpAutoSkill = true;
            }

            //アクションスキルのオプション1で攻撃力増加がある
            if (item.Data.ActionSkill.Options[0].option == ActionOption.effect_attack_up)
            {
                hasAttackUpActionSkill = true;
            }

            //アクションスキルのオプション2で攻撃力増加がある
            else if (2 <= item.Data.ActionSkill.Options.Count)
            {
                // Reached only when the first option is not an attack boost and a second option
                // exists; Options[0] above is read without a count check, so every action skill
                // needs at least one option.
                if (item.Data.ActionSkill.Options[1].option == ActionOption.effect_attack_up)
                {
                    hasAttackUpActionSkill = true;
                }
            }

            //おすすめ職業に合っているか
            if (item.Data.Job.master.kind == this.recommendJobKind)
            {
                // Counts units whose job kind equals the recommended kind loaded in Init.
                count++;
            }
        }

        //アクセサリ判定
        if (false == hasAttackUpAccessory)
        {
            // Each missing boost kind adds its own key, so a party lacking all three can add up to
            // four keys here, counting the job check below.
            this.reasons.Add(DictionaryKeys.QuestDeadReason.AttackUpAccessory);
        }

        //自動スキル判定
        if (false == hasAttackUpAutoSkill)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.AttackUpAutoSkill);
        }

        //アクションスキル判定
        if (false == hasAttackUpActionSkill)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.AttackUpActionSkill);
        }

        //おすすめ判定
        if (count < DeadCauseManager.BorderRecommendJobCount)
        {
            // Added when fewer than 2 party members fit the recommended job: one match adds this
            // key, while two or more do not.
            this.reasons.Add(DictionaryKeys.QuestDeadReason.NotMatchRecommendJob);
        }
    }

    /// <summary>
    /// 火力が大きすぎるのでよけられなかった場合の処理.
    /// </summary>
    /// <param name="units">ユニット一覧.</param>
    /// <param name="enemies">エネミー一覧.</param>
    /// <param name="hp">ダメージ予想最大値.</param>
    private void JudgeHpLower(List<QuestCharacterUnit> units, List<QuestEnemyUnit> enemies, int hp)
    {
        int maxAttack = 0;
        foreach (QuestEnemyUnit enemy in enemies)
        {
            foreach (QuestEnemyAction action in enemy.Data.ActionList)
            {
                //エフェクトマスターがないのでATTクラスからダメージを算出する
                int attackValue = 0;

                // An action object is built with null context only to read its AttackData; when
                // AttackData is null the action counts as 0 damage.
                EnemyActionBase attr = new EnemyActionBase(action, enemy, null, null, null, Targetting.one);
                if (attr.AttackData != null)
                {
                    // The estimate is the enemy master attack times the action multiplier,
                    // truncated to int: attack 1000 with value 1.5 gives 1500.
                    attackValue = (int)(enemy.Data.Master.attack * attr.AttackData.Value);
                }

                switch (action.target_type)
                {
                    case AttackTargetType.horizontal:
                    case AttackTargetType.vartical:
                    case AttackTargetType.area:
                    case AttackTargetType.random:
                    case AttackTargetType.full:
                        // The listed multi-cell target types are weighted four times, so the 1500
                        // example on an area action becomes 6000.
                        attackValue *= 4;
                        break;
                    default:
                        break;
                }
                if (attackValue > maxAttack)
                {
                    maxAttack = attackValue;
                }
            }
        }
        // Defence checks run only when hp is at most the largest estimate times 1.25. With
        // maxAttack 6000 the limit is 7500, so hp 7500 continues and hp 7501 returns. With no
        // enemy actions maxAttack is 0, and any positive hp returns.
        if (hp > (int)(maxAttack * DeadCauseManager.BorderHpRate))
        {
            return;
        }

        //HP増加系のアクセサリがあるかどうか
        bool hasHpUpAccessory = false;

        //防御増加系のアクセサリがあるかどうか
        bool hasDefenceUpAccessory = false;

        //自動スキルでHP増加系の効果があるかどうか
        bool hasHpUpAutoSkill = false;

        //自動スキルで防御増加系の効果があるかどうか
        bool hasDefenceUpAutoSkill = false;

        //アクションスキルで防御増加系の効果があるかどうか
        bool hasDefenceUpActionSkill = false;

        //アクションスキルで回復の効果があるかどうか
        bool hasHealActionSkill = false;

        foreach (QuestCharacterUnit item in units)
        {
            // For each effect slot HP is tested before defence, so one effect counts as one kind
            // or the other; the second accessory effect is examined only when the first matched
            // neither.
            if (null != item.Data.Accessory)
            {
                //アクセサリ1でHP・防御増加
                if (true == this.IsMatchTypeHp(item.Data.Accessory.MasterData.EffectMaster.effect_type))
                {
                    hasHpUpAccessory = true;
                }
                else if (true == this.IsMatchTypeDefence(item.Data.Accessory.MasterData.EffectMaster.effect_type))
                {
                    hasDefenceUpAccessory = true;
                }

                //アクセサリ2でHP・防御増加
                else if (null != item.Data.Accessory.MasterData.EffectMaster2)
                {
                    if (true == this.IsMatchTypeHp(item.Data.Accessory.MasterData.EffectMaster2.effect_type))
                    {
                        hasHpUpAccessory = true;
                    }
                    else if (true == this.IsMatchTypeDefence(item.Data.Accessory.MasterData.EffectMaster2.effect_type))
                    {
                        hasDefenceUpAccessory = true;
                    }
                }
            }

            // The auto skill effect is likewise tested for HP first, then for defence.
            if (true == this.IsMatchTypeHp(item.Data.AutoSkill.EffectMaster.effect_type))
            {
                hasHpUpAutoSkill = true;
            }
            else if (true == this.IsMatchTypeDefence(item.Data.AutoSkill.EffectMaster.effect_type))
            {
                hasDefenceUpAutoSkill = true;
            }

            //アクションスキルのオプション1で防御増加
            if (item.Data.ActionSkill.Options[0].option == ActionOption.effect_defence_up)
            {
                hasDefenceUpActionSkill = true;
            }

            //アクションスキルのオプション2で防御増加
            else if (2 <= item.Data.ActionSkill.Options.Count)
            {
                if (item.Data.ActionSkill.Options[1].option == ActionOption.effect_defence_up)
                {
                    hasDefenceUpActionSkill = true;
                }
            }
            // Healing is checked independently of the defence test, so a skill with defence on one
            // option and healing on the other sets both flags.
            if (item.Data.ActionSkill.Options[0].option == ActionOption.heal_hp)
            {
                hasHealActionSkill = true;
            }
            else if (2 <= item.Data.ActionSkill.Options.Count)
            {
                if (item.Data.ActionSkill.Options[1].option == ActionOption.heal_hp)
                {
                    hasHealActionSkill = true;
                }
            }
        }

        //アクセサリ判定
        if (false == hasHpUpAccessory)
        {
            // Up to six keys can be added here, one for each kind of survival aid missing across
            // the whole party.
            this.reasons.Add(DictionaryKeys.QuestDeadReason.HpUpAccessory);
        }
        if (false == hasDefenceUpAccessory)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.DefUpAccessory);
        }

        //自動スキル判定
        if (false == hasHpUpAutoSkill)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.HpUpAutoSkill);
        }
        if (false == hasDefenceUpAutoSkill)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.DefUpAutoSkill);
        }

        //アクションスキル判定
        if (false == hasDefenceUpActionSkill)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.DefUpActionSkill);
        }
        if (false == hasHealActionSkill)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.HealActionSkill);
        }
    }

    /// <summary>
    /// パネルの異常状態になっていた場合の処理.
    /// </summary>
    /// <param name="panels">パネル.</param>
    private void JudgeAbnormalStatus(List<QuestPanel> panels)
    {
        bool check = false;
        foreach (QuestPanel item in panels)
        {
            // Only one AbnormalPanel key is added, however many panels are affected.
            if (true == item.IsKindOfAbnormalStatus)
            {
                check = true;
            }
        }
        if (true == check)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.AbnormalPanel);
        }
    }

    /// <summary>
    /// プレイヤースキルが低いと思われる場合の処理.
    /// </summary>
    private void JudgePlayerSkillLower()
    {
        //プレイヤースキルが低い
        if (true == this.isPlayerSkillLow)
        {
            // Still true unless some RegisterOperation call reached a threshold during the run.
            this.reasons.Add(DictionaryKeys.QuestDeadReason.PlayerSkillLow);
        }

        //マナバーストを使用してない
        if (false == this.isUseManaburst)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.NotUseBurst);
        }
    }

    /// <summary>
    /// ステータスが低いと思われる場合の処理.
    /// </summary>
    /// <param name="units">ユニット.</param>
    private void JudgeStatusLower(List<QuestCharacterUnit> units)
    {
        //レベルがMAXにしてない
        bool check = false;

        //レアリティが低い
        bool check2 = false;

        foreach (QuestCharacterUnit item in units)
        {
            // LevelLow is added only when no unit is at max level; a single maxed unit is enough
            // to suppress it.
            if (true == item.Data.Job.is_levelmax)
            {
                check = true;
            }
            // RarityLow works the same way: it is suppressed as soon as one job has rarity 5 or
            // more, so a party with rarities 3, 4 and 5 adds nothing.
            if (DeadCauseManager.BorderRarity <= item.Data.Job.master.rarity)
            {
                check2 = true;
            }
        }
        if (false == check)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.LevelLow);
        }
        if (false == check2)
        {
            this.reasons.Add(DictionaryKeys.QuestDeadReason.RarityLow);
        }
    }

    /// <summary>
    /// 攻撃力増加系のスキル指定条件にヒットするか判定.
    /// </summary>
    /// <param name="type">アクセサリのスキルタイプ.</param>
    /// <returns>指定条件に入っている場合はtrue,入っていない場合はfalse.</returns>
    private bool IsMatchTypeAttack(PassiveCharacterEffect type)
    {
        // The four attack effect variants count as attack boosts; any other effect returns false.
        switch (type)
        {
            case PassiveCharacterEffect.atk_up:
            case PassiveCharacterEffect.atk_up_fixed:
            case PassiveCharacterEffect.atk_up_upper:
            case PassiveCharacterEffect.atk_up_lower:
                return true;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// HP増加スキル指定条件にヒットするか判定.
    /// </summary>
    /// <param name="type">アクセサリのスキルタイプ.</param>
    /// <returns>指定条件に入っている場合はtrue,入っていない場合はfalse.</returns>
    private bool IsMatchTypeHp(PassiveCharacterEffect type)
    {
        // Only the two HP variants count as HP boosts.
        switch (type)
        {
            case PassiveCharacterEffect.hp_up:
            case PassiveCharacterEffect.hp_up_fixed:
                return true;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// 防御力増加系のスキル指定条件にヒットするか判定.
    /// </summary>
    /// <param name="type">アクセサリのスキルタイプ.</param>
    /// <returns>指定条件に入っている場合はtrue,入っていない場合はfalse.</returns>
    private bool IsMatchTypeDefence(PassiveCharacterEffect type)
    {
        // The four defence variants mirror the attack set.
        switch (type)
        {
            case PassiveCharacterEffect.def_up:
            case PassiveCharacterEffect.def_up_fixed:
            case PassiveCharacterEffect.def_up_upper:
            case PassiveCharacterEffect.def_up_lower:
                return true;
            default:
                break;
        }
        return false;
    }
}
