/*
 * Computes battle damage and tracks party HP for a quest as a lazily created singleton. Attack
 * rates flow in from QuestChainManager: Init resets them, CalculateAttackRate copies the chain and
 * mana totals (scaled up during manaburst), and CalculateUnitAttack multiplies a unit's attack by
 * them. DamageCharacterToEnemy then applies the job-versus-enemy factor from DamageType and the
 * enemy's defenses, while DamageEnemyToCharacter applies the unit's defenses to enemy attack, with
 * the constant factors coming from QuestConstantManager. Party HP lives in the nested
 * QuestBattleInfo, filled by CalculateHp and copied into JudgeHp by UpdateJudgeHp.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldaria;

/// <summary>
/// ダメージ
/// </summary>
public class QuestDamageManager
{
    /// <summary>
    /// 保持しているクエストバトルの各種情報
    /// </summary>
    private QuestBattleInfo battleInfo;

    /// <summary>
    /// シングルトンインスタンス向けの変数
    /// </summary>
    private static QuestDamageManager instance;

    /// <summary>
    /// 計算持続用のチェイン倍率
    /// </summary>
    private float chainRate = 1.0f;

    /// <summary>
    /// 計算持続用のマナムーブ数倍率
    /// </summary>
    private float manaRate = 1.0f;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public QuestDamageManager()
    {
        // A new instance starts with an empty QuestBattleInfo. CalculateHp adds onto its totals,
        // so it depends on this zeroed start.
        battleInfo = new QuestBattleInfo();
        // The chain manager singleton is captured once. If that singleton is released and rebuilt
        // later, this manager keeps reading the earlier object until it is itself rebuilt.
        chainManager = QuestChainManager.Instance;
    }

    /// <summary>
    /// クエストバトルの各種情報
    /// </summary>
    public QuestBattleInfo BattleInfo
    {
        get { return battleInfo; }
        // Replacing BattleInfo swaps all HP state at once, including JudgeHp.
        set { battleInfo = value; }
    }

    /// <summary>
    /// シングルトンインスタンスを取得する（遅延初期化あり）
    /// </summary>
    public static QuestDamageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new QuestDamageManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 強制的にシングルトンインスタンスを破棄する
    /// テスト用メソッド
    /// </summary>
    public static void Release()
    {
        // This clears unconditionally, whereas QuestConstantManager.Release checks for null first;
        // the effect is the same.
        instance = null;
    }

    /// <summary>
    /// Characterのデータから、総HP、現在HPを割り出し、保存する
    /// </summary>
    public void CalculateHp(List<QuestCharacterUnit> units)
    {
        // Adds each unit's base and buff HP to the running totals. An empty list leaves the totals
        // unchanged but still resets current HP to the total. Calling this again on the same
        // BattleInfo adds the units a second time.
        foreach (var characterUnit in units)
        {
            battleInfo.BaseHp += characterUnit.Data.Hp;
            battleInfo.BuffHp += characterUnit.Data.CalculateBuffHp();
        }
        // TotalHP must be set before CurrentHP, because the CurrentHP setter caps its value at the
        // stored total. Units with Hp 100 and 200 and buffs of 10 and 20 give 300 + 30 = 330,
        // which is then written to all three values.
        battleInfo.TotalHP = battleInfo.BaseHp + battleInfo.BuffHp;
        battleInfo.CurrentHP = battleInfo.TotalHP;
        battleInfo.JudgeHp = battleInfo.TotalHP;
    }

    /// <summary>
    /// 敵から攻撃されたときに使われる現在HPをセットする
    /// </summary>
    public void UpdateJudgeHp()
    {
        // This copies current HP, so later changes to CurrentHP do not move JudgeHp until this
        // method is called again.
        battleInfo.JudgeHp = battleInfo.CurrentHP;
    }

    /// <summary>
    /// 与えるダメージの属性計算
    /// </summary>
    /// <param name="attacker">プレイヤーキャラクター</param>
    /// <param name="target">敵キャラクター</param>
    /// <returns>ダメージ属性</returns>
    public static QuestDamageType DamageType(
        QuestCharacterUnit attacker,
        QuestEnemyUnit target)
    {
        // Jobs other than the three handled below keep the normal value and fall through to
        // Neutral.
        var efficient = QuestEnemyAttributeEfficient.normal;
        switch (attacker.Data.Job.master.kind)
        {
            case JobKind.attacker:
                efficient = target.Data.Master.efficient_knight;
                break;
            case JobKind.shooter:
                efficient = target.Data.Master.efficient_gunner;
                break;
            case JobKind.wizard:
                efficient = target.Data.Master.efficient_wizard;
                break;
        }

        switch (efficient)
        {
            case QuestEnemyAttributeEfficient.weak:
                return QuestDamageType.Critical;
            case QuestEnemyAttributeEfficient.higher:
                // An enemy with higher resistance gives Fumble, unless the attacker has
                // IsThrowProtectionStatus set, in which case the hit counts as Neutral.
                return attacker.Data.IsThrowProtectionStatus ? QuestDamageType.Neutral : QuestDamageType.Fumble;
            case QuestEnemyAttributeEfficient.protect:
                return QuestDamageType.Protect;
            default:
                break;
        }

        return QuestDamageType.Neutral;
    }

    /// <summary>
    /// チェインダメージを初期化する
    /// </summary>
    public void Init()
    {
        // Resets the multipliers to 1 so damage equals plain attack until CalculateAttackRate
        // runs. AutoPlayAttackMagnifyBuff and AutoPlayHealBuff are left as they are.
        chainRate = 1;
        manaRate = 1;

        ChainAutoSkillAttackOffset = 0;
        ChainAutoSkillChainRate = 0;
    }

    /// <summary>
    /// チェインとマナから攻撃倍率を計算する
    /// </summary>
    public void CalculateAttackRate(bool isManaburst)
    {
        // During manaburst, both rates are scaled by the same factor: a TotalChainRate of 1.2 with
        // a ManaburstAttackRate of 1.5 gives a chainRate of 1.8.
        float manaRatio = isManaburst ? QuestConstantManager.Instance.ManaburstAttackRate : 1f;
        chainRate = chainManager.TotalChainRate * manaRatio;
        manaRate = chainManager.TotalManaRate * manaRatio;
    }

    /// <summary>
    /// キャラクターの攻撃ダメージ算出処理
    /// </summary>
    public int CalculateUnitAttack(QuestCharacterUnit unit)
    {
        // The passive-effect attack rate is refreshed right before CalculateAttack is called on
        // the same unit data.
        unit.Data.PassiveEffectManager.CalculateAttackRate();
        const float ScalingRate = 100;
        // Multiplying by 100 and dividing back reduces to chainRate + ChainAutoSkillChainRate.
        // With attack 1000, manaRate 1.1, chainRate 1.2 and an auto-skill chain rate of 0.3, the
        // result is 1000 × 1.1 × 1.5 = 1650.
        float damage = unit.Data.CalculateAttack() * manaRate * ((chainRate * ScalingRate + ChainAutoSkillChainRate * ScalingRate) / ScalingRate);
        return Mathf.RoundToInt(damage);
    }

    /// <summary>
    /// スキルによる特定のParamへの影響値を算出する
    /// </summary>
    public int CalculateActionSkillValue(QuestCharacterUnit unit)
    {
        unit.Data.PassiveEffectManager.CalculateAttackRate();
        // The skill's Value is a plain multiplier on attack, with chainRate and manaRate not
        // applied: attack 800 with Value 1.5 gives 1200.
        float value = unit.Data.CalculateAttack() * unit.Data.ActionSkill.SkillData.Value;
        return Mathf.RoundToInt(value);
    }

    /// <summary>
    /// 自動スキルや攻撃スキルで使われるダメージ度のパラメータ
    /// </summary>
    public int ChainAutoSkillAttackOffset { get; set; }

    /// <summary>
    /// 自動スキルやプレイヤーアクションスキルで使われるチェイン率
    /// </summary>
    public float ChainAutoSkillChainRate { get; set; }

    /// <summary>
    /// オートプレイ時の攻撃倍率バフ
    /// </summary>
    public int AutoPlayAttackMagnifyBuff { get; set; }

    /// <summary>
    /// オートプレイ時の回復バフ
    /// </summary>
    public float AutoPlayHealBuff { get; set; }

    /// <summary>
    /// キャラクター→敵ダメージ計算
    /// </summary>
    /// <param name="attackUnit">攻撃しているキャラクターユニット</param>
    /// <param name="targetEnemy">対象モンスター</param>
    /// <param name="attackBase">攻撃の基礎値</param>
    /// <param name="isEnableFumbleKindRate">抵抗時に抵抗補正を適用してよいかのフラグ</param>
    /// <returns>キャラクター→敵ダメージ</returns>
    public int DamageCharacterToEnemy(QuestCharacterUnit attackUnit, QuestEnemyUnit targetEnemy, int attackBase, bool isEnableFumbleKindRate = true)
    {
        // Protect yields a factor of 0, and Fumble falls back to the neutral factor when
        // isEnableFumbleKindRate is false.
        float jobKindDamegeRate = GetJobKindDamegeRate(targetEnemy, attackUnit, isEnableFumbleKindRate);
        int defenseFixedValue = targetEnemy.Data.DefenseFixedValue;
        float baseDamage = (attackBase + ChainAutoSkillAttackOffset) * jobKindDamegeRate;
        float scalingRate = 100f;
        // This equals base × (1 − DefenseRate) − fixed defense − master defence. An attack base of
        // 500 with a factor of 1.5 gives 750, a DefenseRate of 0.2 leaves 600, and fixed 50 plus
        // defence 30 bring it to 520.
        float damage = baseDamage * scalingRate - baseDamage * targetEnemy.Data.DefenseRate * scalingRate - defenseFixedValue * scalingRate - targetEnemy.Data.Master.defence * scalingRate;
        damage /= scalingRate;
        // Any result below 1 is raised to 1, including a Protect hit with a factor of 0, so a
        // character hit never does less than 1 damage.
        return damage < 1f ? 1 : Mathf.RoundToInt(damage);
    }

    /// <summary>
    /// 敵→キャラクターダメージ計算
    /// </summary>
    /// <param name="attackEnemy">攻撃してきている敵ユニット</param>
    /// <param name="targetUnit">攻撃対象位置のキャラクターユニット</param>
    /// <param name="specialMag"> 特攻倍率</param>
    ///<returns>敵→キャラクターダメージ</returns>
    public int DamageEnemyToCharacter(QuestEnemyUnit attackEnemy, QuestCharacterUnit targetUnit, float specialMag = 0)
    {
        float scalingRate = 100f;
        float attackRate = attackEnemy.Data.AttackRate * scalingRate;

        // The special multiplier is added to the enemy's own rate: 1.0 + 0.5 gives 150 on the
        // scaled value.
        attackRate += specialMag * scalingRate;

        targetUnit.Data.PassiveEffectManager.CalculateDefenseRate();
        int defenseFixedValue = targetUnit.Data.DefenseFixedValue;

        // With attack 200, a scaled rate of 150, DefenseRate 0.1 and fixed defense 20, the steps
        // are 30000 − 3000 − 2000 = 25000, which becomes 250 after dividing by 100.
        float damage = (attackEnemy.Data.Master.attack * attackRate) - ((attackEnemy.Data.Master.attack * attackRate) * targetUnit.Data.DefenseRate) - defenseFixedValue * scalingRate;
        damage /= scalingRate;

        // Only negative results become 1. A result from 0 up to just below 0.5 rounds to 0, unlike
        // the minimum of 1 used for character-to-enemy damage.
        return damage < 0 ? 1 : Mathf.RoundToInt(damage);
    }

    /// <summary>
    /// 基礎値にたいして%で算出する数値を求める
    /// </summary>
    public int PercentDamage(int baseValue, float rate)
    {
        float scalingRate = 100;
        float damage = baseValue * rate * scalingRate;
        damage /= scalingRate;
        // This floors rather than rounds: 333 at rate 0.5 gives 166.5 and returns 166.
        return Mathf.FloorToInt(damage);
    }

    /// <summary>
    /// ダメージ種別に合わせた、敵の種類補正値を取得する
    /// </summary>
    /// <param name="enemy">敵</param>
    /// <param name="unit">プレイヤーキャラクターユニット</param>
    /// <returns>対象敵の種類補正値</returns>
    private float GetJobKindDamegeRate(QuestEnemyUnit enemy, QuestCharacterUnit unit, bool isEnableFumbleKindRate = true)
    {
        QuestDamageType damageType = DamageType(unit, enemy);

        switch (damageType)
        {
            case QuestDamageType.Neutral:
                return QuestConstantManager.Instance.EnemyNeutralRate;

            case QuestDamageType.Critical:
                return QuestConstantManager.Instance.EnemyWeakRate;

            case QuestDamageType.Fumble:
                return isEnableFumbleKindRate ? QuestConstantManager.Instance.EnemyDurableRate : QuestConstantManager.Instance.EnemyNeutralRate;

            case QuestDamageType.Protect:
                // A protected enemy gets a factor of 0, which wipes out the attack base before
                // defenses are subtracted.
                return 0;
        }
        // Any other damage type also yields a factor of 0.
        return 0;
    }

    /// <summary>
    /// チェイン管理
    /// </summary>
    private QuestChainManager chainManager;

    /// <summary>
    /// クエストの戦闘状態を保持するクラス
    /// </summary>
    public class QuestBattleInfo
    {
        /// <summary>
        /// 総HP用変数
        /// </summary>
        private int totalHp;

        /// <summary>
        /// 現在HP用変数
        /// </summary>
        private int currentHp;

        /// <summary>
        /// 総HP
        /// </summary>
        public int TotalHP { get { return totalHp; } set { totalHp = value; } }

        /// <summary>
        /// 現在HP
        /// </summary>
        public int CurrentHP { get { return currentHp; } set { currentHp = totalHp <= value ? totalHp : value; } }

        /// <summary>
        /// 敵の攻撃を受けたときの現在HP
        /// </summary>
        public int JudgeHp { get; set; }

        /// <summary>
        /// 装備などからボーナス分を除いたベースの総HP
        /// </summary>
        public int BaseHp { get; set; }

        /// <summary>
        /// 装備などのボーナスによって上昇した総HP
        /// </summary>
        public int BuffHp { get; set; }

        /// <summary>
        /// 現在HPを総HPまで回復させる
        /// </summary>
        public void Revival()
        {
            // Writes the backing field directly, bypassing the cap in the CurrentHP setter, which
            // would give the same value here; JudgeHp is not changed.
            currentHp = totalHp;
        }

        /// <summary>
        /// 総HPの量から現在HPの残り量を小数で表現した結果
        /// 1.0で100％ 0.0で0％
        /// </summary>
        public float RemainValue { get { return (float)currentHp / (float)totalHp; } }
    }
}
