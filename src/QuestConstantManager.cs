/*
 * Holds quest battle tuning values in two layers. The static readonly timings and sizes are fixed
 * in code, and several of the death and drop delays add HpBarTransitionBase.InterpolationTime, so
 * they grow with the HP bar transition. The instance values come from the constant master through
 * ConstantManager.GetValue. The instance is a lazily created singleton whose constructor reads
 * every master value once, turning percentage-style integers into factors by dividing by 100.
 * Stage-specific constants are loaded separately by GetStageConstant and stay null until it is
 * called. Release drops the singleton so the next Instance access builds a new one and re-reads
 * the master.
 */
using UnityEngine;
using Peldaria;

/// <summary>
/// QuestManagerの汎用的な定数
/// </summary>
public class QuestConstantManager
{
    /// <summary>
    /// ラベルスケールサイズ
    /// </summary>
    public static readonly Vector3 LabelScaleSize = new Vector3(1.5f, 1.5f, 1.5f);

    /// <summary>
    /// 1WAVE目移動スケーリング秒数
    /// </summary>
    public static readonly float MoveScalaFirstWave = 10f;

    /// <summary>
    /// 次WAVEの移動スケーリング秒数
    /// </summary>
    public static readonly float MoveScalaNextWave = 15f;

    /// <summary>
    /// チェインエフェクトが消えた後の間
    /// </summary>
    public static readonly float PauseTimeOfChain = .5f;

    /// <summary>
    /// 大型モンスターの死亡演出が終了するまでの間
    /// </summary>
    public static readonly float DelayTimeOfLargeEnemyDeath = 7f;

    /// <summary>
    /// 小型モンスターの死亡演出終了までの間
    /// </summary>
    public static readonly float DelayTimeOfSmallEnemyDeath = 1f;

    /// <summary>
    /// WAVEクリア演出の間
    /// </summary>
    public static readonly float DelayTimeOfClearWave = .5f;

    /// <summary>
    /// クリア花火演出の間
    /// </summary>
    public static readonly float DelayTimeOfClear = 5f;

    /// <summary>
    /// キャラクタースキルカットイン演出の間
    /// </summary>
    public static readonly float DelayTimeOfInvokeSkill = 2f;

    /// <summary>
    /// モード終了演出の間
    /// </summary>
    public static readonly float DelayTimeOfFinishPlayerTurn = .5f;

    /// <summary>
    /// マナバーストカットイン演出の間
    /// </summary>
    public static readonly float DelayTimeOfInvokeManaburst = .5f;

    /// <summary>
    /// スキル演出終了後の間
    /// </summary>
    public static readonly float DelayTimeOfSkillFinish = 0f;

    /// <summary>
    /// クエスト開始演出終了の間
    /// </summary>
    public static readonly float DelayTimeOfQuestStart = .5f;

    /// <summary>
    /// ラスボス撃破演出が終了するまでの間
    /// </summary>
    public static readonly float DelayTimeVictoryEffect = 2f;

    /// <summary>
    /// ドロップアイテム消去演出開始までの間
    /// </summary>
    public static readonly float DelayTimeOfDismissEnemyConstantEffect = 1f;

    /// <summary>
    /// モンスター撃破された時に画像を暗くするアニメーションのSecond
    /// </summary>
    public static readonly float DelayTimeOfDestoryLargeEnemy = 4f + HpBarTransitionBase.InterpolationTime;

    /// <summary>
    /// 小型モンスター撃破された時に画像を暗くするアニメーションのSecond
    /// </summary>
    public static readonly float DelayTimeOfDestorySmallEnemy = 0.3f + (float)HpBarTransitionBase.InterpolationTime;

    /// <summary>
    /// 大型モンスターのコイン飛翔演出開始までの間
    /// </summary>
    public static readonly float DelayTimeCoinDropLargeEnemy = 6 + (float)HpBarTransitionBase.InterpolationTime;

    /// <summary>
    /// 大型モンスターのアイテム飛翔演出開始までの間
    /// </summary>
    public static readonly float DelayTimeItemDropLargeEnemy = 6 + (float)HpBarTransitionBase.InterpolationTime;

    /// <summary>
    /// 小型モンスターのコイン飛翔演出開始までの間
    /// </summary>
    public static readonly float DelayTimeCoinDropSmallEnemy = 0.1f + (float)HpBarTransitionBase.InterpolationTime;

    /// <summary>
    /// 小型モンスターのアイテム飛翔演出開始までの間
    /// </summary>
    public static readonly float DelayTimeItemDropSmallEnemy = .8f + (float)HpBarTransitionBase.InterpolationTime;

    /// <summary>
    /// 毒ダメージ演出の間
    /// </summary>
    public static readonly float DelayTimeOfInvokePoison = .5f;

    /// <summary>
    /// 自動スキル発動ダイアログ表示演出の間
    /// </summary>
    public static readonly float DelayTimeOfViewAutoSkillDialog = 3.5f;

    /// <summary>
    /// キャラクター自動スキル発動演出時間
    /// </summary>
    public static readonly float DelayTimePlayAutoSkillEffect = 1.8f;

    /// <summary>
    /// チェインのしきい値超え演出の間
    /// </summary>
    public static readonly float DelayTimeOfChainResultEffect = 1f;

    /// <summary>
    /// キャラクターターン終了演出の間
    /// </summary>
    public static readonly float DelayTimeOfCharacterTurnFinish = .5f;

    /// <summary>
    /// モンスター小型でダメージを受けるまでの間
    /// </summary>
    public static readonly float DelayTimeOfViewSSizeAndMSizeEnemy = 0.2f;

    /// <summary>
    /// 自動HP吸収の間
    /// </summary>
    public static readonly float DelayTimeOfInvokeAutoDrain = 1f;

    /// <summary>
    /// スキルが使用可能です演出表示の間
    /// </summary>
    public static readonly float DelayTimeOfActionSkillOption = 0.8f;

    /// <summary>
    /// ボス撃破のエフェクト表示時間
    /// </summary>
    public static readonly float DelayTimeShowVictoryEffect = 0.5f;

    /// <summary>
    /// スキルカットインが始まってからダメージ演出が始まるまでの時間
    /// </summary>
    public static readonly float DelayTimeShowAutoSkill = 2.4f;

    /// <summary>
    /// ビクトリーカットインが始まってからダメージ演出が始まるまでの時間
    /// </summary>
    public static readonly float DelayVictoryCutin = 0.3f;

    /// <summary>
    /// カウンター演出の間
    /// </summary>
    public static readonly float DelayCounterSkill = 0.8f;

    /// <summary>
    /// チェイン方式前進演出の移動時間
    /// </summary>
    public static readonly float TimeOfCharacterNearAttackJump = .25f;

    /// <summary>
    /// チェイン方式前進演出の停止時間
    /// </summary>
    public static readonly float TimeOfCharacterNearAttack = .75f;

    /// <summary>
    /// チェイン方式前進演出の復帰時間
    /// </summary>
    public static readonly float TimeOfCharacterNearAttackBack = .2f;

    /// <summary>
    /// 前進方式スキル演出の復帰時間
    /// </summary>
    public static readonly float TimeOfCharacterActionSkillAttack = .1f;

    /// <summary>
    /// パネルがある方向に移動するエフェクトの対象生成時間
    /// </summary>
    public static readonly float TimeOfMoveChainEffect = .05f;

    /// <summary>
    /// Wave切り替えの演出時間
    /// </summary>
    public static readonly float TimeOfNextWave = 1f;

    /// <summary>
    /// スキルカットイン種別：ボーダーに達しているかが判断に必要
    /// </summary>
    public static readonly int HighRaritySkillCutinBorder = 6;

    /// <summary>
    /// シングルトンインスタンス
    /// </summary>
    private static QuestConstantManager instance;

    /// <summary>
    /// シングルトンインスタンスへのアクセス
    /// </summary>
    public static QuestConstantManager Instance
    {
        // The instance is created on first read, which is also the moment every master constant
        // below is read.
        get
        {
            if (instance == null)
            {
                // Running the constructor here means master data is read now, not when the class
                // loads. Values changed in the master afterwards are not seen until Release clears
                // this field and Instance builds a new object.
                instance = new QuestConstantManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public QuestConstantManager()
    {
        // Counts are copied as stored. These properties have private setters, so within this class
        // the constructor is the only place they are assigned.
        LifePanelRateInNormal = ConstantManager.GetValue(ConstantMasterKeys.LifePanelRateInNormal);
        AlmightyPanelRateInNormal = ConstantManager.GetValue(ConstantMasterKeys.AlmightyPanelRateInNormal);
        AlmightyPanelRateInManaBurst = ConstantManager.GetValue(ConstantMasterKeys.AlmightyPanelRateInManaBurst);
        ManaBurstPopAlmightyPanelCount = ConstantManager.GetValue(ConstantMasterKeys.ManaBurstPopAlmightyPanelCount);            
        // The continue cost is a plain stone count and is not scaled.
        ContinueStoneCount = ConstantManager.GetValue(ConstantMasterKeys.ContinueStoneCount);
        // Rates and limits are stored in the master as integer percentages, and dividing by 100f
        // turns them into factors: a stored 120 becomes 1.2. The float literal keeps this from
        // being integer division, which would drop the fraction (120 / 100 would give 1).
        AttackChainRate = ConstantManager.GetValue(ConstantMasterKeys.AttackChainRate) / 100f;
        // Each Min value is converted the same way so it stays on the same scale as its paired
        // rate. Converting only one side would leave the two values a factor of 100 apart.
        AttackChainRateMin = ConstantManager.GetValue(ConstantMasterKeys.AttackChainRateMin) / 100f;
        AttackTotalManaRate = ConstantManager.GetValue(ConstantMasterKeys.AttackTotalManaRate) / 100f;
        AttackTotalManaRateMin = ConstantManager.GetValue(ConstantMasterKeys.AttackTotalManaRateMin) / 100f;
        // The manaburst charge per chain and its lower bound use the same hundredths scale.
        ChainChargeManaBurst = ConstantManager.GetValue(ConstantMasterKeys.ChainChargeManaBurst) / 100f;
        ChainChargeManaBurstMin = ConstantManager.GetValue(ConstantMasterKeys.ChainChargeManaBurstMin) / 100f;
        // The base panel bounds are panel counts and stay unscaled, unlike the ChainAddTime values
        // next to them.
        BasePanelCountMin = ConstantManager.GetValue(ConstantMasterKeys.BasePanelCountMin);
        BasePanelCountMax = ConstantManager.GetValue(ConstantMasterKeys.BasePanelCountMax);
        // These are stored in hundredths, so a master value of 150 becomes 1.5.
        ChainAddTimeMin = ConstantManager.GetValue(ConstantMasterKeys.ChainAddTimeMin) / 100f;
        ChainAddTimeMax = ConstantManager.GetValue(ConstantMasterKeys.ChainAddTimeMax) / 100f;
        // The two-color pair is a separate min/max on the same hundredths scale, read
        // independently of the pair above.
        ChainAddTimeMinByTwoColors = ConstantManager.GetValue(ConstantMasterKeys.ChainAddTimeMinByTwoColors) / 100f;
        ChainAddTimeMaxByTwoColors = ConstantManager.GetValue(ConstantMasterKeys.ChainAddTimeMaxByTwoColors) / 100f;
        // Panel-count bounds for the chain-time calculation are kept as raw integers.
        ChainAddTimeBasePanelCountMin = ConstantManager.GetValue(ConstantMasterKeys.ChainAddTimeBasePanelCountMin);
        ChainAddTimeBasePanelCountMax = ConstantManager.GetValue(ConstantMasterKeys.ChainAddTimeBasePanelCountMax);
        // The score parameters stay integers and are used exactly as stored.
        ScoreClearTurnBase = ConstantManager.GetValue(ConstantMasterKeys.ScoreClearTurnBase);
        ScoreSubClearTurn = ConstantManager.GetValue(ConstantMasterKeys.ScoreSubClearTurn);
        ScoreMaxMana = ConstantManager.GetValue(ConstantMasterKeys.ScoreMaxMana);
        ScoreMaxChain = ConstantManager.GetValue(ConstantMasterKeys.ScoreMaxChain);
        ScoreContinueBase = ConstantManager.GetValue(ConstantMasterKeys.ScoreContinueBase);
        ScoreSubContinue = ConstantManager.GetValue(ConstantMasterKeys.ScoreSubContinue);
        // Operation times are kept as stored integers, while the pause times below are divided by
        // 100.
        OperationTimeInNormal = ConstantManager.GetValue(ConstantMasterKeys.OperationTimeInNormal);
        OperationTimeInManaburst = ConstantManager.GetValue(ConstantMasterKeys.OperationTimeInManaburst);
        // This must be assigned before OperationPauseAlertTime, which is derived from it in the
        // next statement.
        OperationPauseTimeMax = ConstantManager.GetValue(ConstantMasterKeys.OperationPauseTimeMax) / 100f;
        // This value is derived rather than read from the master: it is a third of the maximum
        // pause, in the same converted units. A stored 900 gives a maximum of 9.0 and an alert
        // point of 3.0. Moving this above the previous assignment would divide the property's
        // default of 0.
        OperationPauseAlertTime = OperationPauseTimeMax / 3;
        // The minimum and the subtracted step share the hundredths scale with the maximum, so all
        // three can be compared directly.
        OperationPauseTimeMin = ConstantManager.GetValue(ConstantMasterKeys.OperationPauseTimeMin) / 100f;
        OperationPauseTimeSub = ConstantManager.GetValue(ConstantMasterKeys.OperationPauseTimeSub) / 100f;
        // QuestDamageManager.CalculateAttackRate multiplies both the chain rate and the mana rate
        // by this during manaburst. A stored 150 makes both 1.5 times larger.
        ManaburstAttackRate = ConstantManager.GetValue(ConstantMasterKeys.ManaburstAttackRate) / 100f;
        // The poison duration is a turn count and is not scaled.
        PoisonValidTurn = ConstantManager.GetValue(ConstantMasterKeys.PoisonValidTurn);
        // The heal share of life panels is converted to a fraction.
        HealPanelRate = ConstantManager.GetValue(ConstantMasterKeys.HealPanelRate) / 100f;
        // Poison uses separate fractions for characters and enemies, so each side can be tuned on
        // its own.
        PosionDamageRatePC = ConstantManager.GetValue(ConstantMasterKeys.PosionDamageRatePC) / 100f;
        PosionDamageRateEN = ConstantManager.GetValue(ConstantMasterKeys.PosionDamageRateEN) / 100f;
        BurnDamageRate = ConstantManager.GetValue(ConstantMasterKeys.BurnDamageRate) / 100f;
        DarkDamageRate = ConstantManager.GetValue(ConstantMasterKeys.DarkDamageRate) / 100f;
        // The freeze pause time is also stored in hundredths, so 50 becomes 0.5.
        FreezePauseTime = ConstantManager.GetValue(ConstantMasterKeys.FreezePauseTime)/ 100f;
        // QuestDamageManager.GetJobKindDamegeRate returns these three as the multiplier on the
        // attack base for critical, neutral and fumble hits. A stored 150 for weak makes a
        // critical hit 1.5 times the base.
        EnemyWeakRate = ConstantManager.GetValue(ConstantMasterKeys.EnemyWeakRate) / 100f;
        EnemyNeutralRate = ConstantManager.GetValue(ConstantMasterKeys.EnemyNeutralRate) / 100f;
        EnemyDurableRate = ConstantManager.GetValue(ConstantMasterKeys.EnemyDurableRate) / 100f;
        // This is kept as stored, without the division by 100, even though the property is a
        // float.
        MultiOwnerTimeUp = ConstantManager.GetValue(ConstantMasterKeys.MultiOwnerTimeUp);
        // The chat bonus toward manaburst is converted to a fraction like the other rates.
        MultiChatToManaburstValue = ConstantManager.GetValue(ConstantMasterKeys.MultiChatToManaburstValue) / 100f;
    }

    /// <summary>
    /// 命パネル生成基準回数
    /// </summary>
    public int LifePanelRateInNormal { get; private set; }

    /// <summary>
    /// 光パネル生成数計算用定数(通常時)
    /// </summary>
    public int AlmightyPanelRateInNormal { get; private set; }

    /// <summary>
    /// 光パネル生成数計算用定数(マナバースト時)
    /// </summary>
    public int AlmightyPanelRateInManaBurst { get; private set; }

    /// <summary>
    /// マナバースト時光パネル生成上限回数
    /// </summary>
    public int ManaBurstPopAlmightyPanelCount { get; private set; }

    /// <summary>
    /// 必要コンテニューストーン数
    /// </summary>
    public int ContinueStoneCount { get; private set; }

    /// <summary>
    /// チェイン数計算リミット
    /// </summary>
    public float AttackChainRate { get; private set; }

    /// <summary>
    /// チェイン数減少下限値
    /// </summary>
    public float AttackChainRateMin { get; private set; }

    /// <summary>
    /// 攻撃力計算リミット
    /// </summary>
    public float AttackTotalManaRate { get; private set; }

    /// <summary>
    /// 攻撃力減少下限値
    /// </summary>
    public float AttackTotalManaRateMin { get; private set; }

    /// <summary>
    /// パネルチェイン時のマナバースト加算値
    /// </summary>
    public float ChainChargeManaBurst { get; private set; }

    /// <summary>
    /// マナバースト加算下限値
    /// </summary>
    public float ChainChargeManaBurstMin { get; private set; }

    /// <summary>
    /// 基礎パネル数下限値
    /// </summary>
    public int BasePanelCountMin { get; private set; }

    /// <summary>
    /// 基礎パネル数上限値
    /// </summary>
    public int BasePanelCountMax { get; private set; }

    /// <summary>
    /// 1秒あたりに加算されるチェイン数の下限値
    /// </summary>
    public float ChainAddTimeMin { get; private set; }

    /// <summary>
    /// 1秒あたりに加算されるチェイン数の上限値
    /// </summary>
    public float ChainAddTimeMax { get; private set; }

    /// <summary>
    /// 1秒あたりに加算されるチェイン数の下限値（パネル2色）
    /// </summary>
    public float ChainAddTimeMinByTwoColors { get; private set; }

    /// <summary>
    /// 1秒あたりに加算されるチェイン数の上限値（パネル2色）
    /// </summary>
    public float ChainAddTimeMaxByTwoColors { get; private set; }

    /// <summary>
    /// 1秒あたりに加算されるチェイン数の基礎パネル下限値
    /// </summary>
    public int ChainAddTimeBasePanelCountMin { get; private set; }

    /// <summary>
    /// 1秒あたりに加算されるチェイン数の基礎パネル上限値
    /// </summary>
    public int ChainAddTimeBasePanelCountMax { get; private set; }

    /// <summary>
    /// スコア-クリアターン数計算値(基準)
    /// </summary>
    public int ScoreClearTurnBase { get; private set; }

    /// <summary>
    /// スコア-クリアターン数計算値(ターン)
    /// </summary>
    public int ScoreSubClearTurn { get; private set; }

    /// <summary>
    /// スコア-最大マナ値
    /// </summary>
    public int ScoreMaxMana { get; private set; }

    /// <summary>
    /// スコア-最大チェイン数
    /// </summary>
    public int ScoreMaxChain { get; private set; }

    /// <summary>
    /// スコア-コンティニュー基準値
    /// </summary>
    public int ScoreContinueBase { get; private set; }

    /// <summary>
    /// スコア-1コンティニューごとに減算する値
    /// </summary>
    public int ScoreSubContinue { get; private set; }

    /// <summary>
    /// 操作受付時間(ノーマルモード)
    /// </summary>
    public int OperationTimeInNormal { get; private set; }

    /// <summary>
    /// 操作受付時間(マナバーストモード)
    /// </summary>
    public int OperationTimeInManaburst { get; private set; }

    /// <summary>
    /// 操作一時停止時間最大値
    /// </summary>
    public float OperationPauseTimeMax { get; private set; }

    /// <summary>
    /// 操作一時停止時間 残り時間通知開始
    /// </summary>
    public float OperationPauseAlertTime { get; private set; }

    /// <summary>
    /// 操作一時停止時間減算最小値
    /// </summary>
    public float OperationPauseTimeMin { get; private set; }


    /// <summary>
    /// 操作一時停止時間 減算値
    /// </summary>
    public float OperationPauseTimeSub { get; private set; }

    /// <summary>
    /// 敵攻撃力補正-弱点
    /// </summary>
    public float EnemyWeakRate { get; private set; }

    /// <summary>
    /// 敵攻撃力補正-中立
    /// </summary>
    public float EnemyNeutralRate { get; private set; }

    /// <summary>
    /// 敵攻撃力補正-抵抗
    /// </summary>
    public float EnemyDurableRate { get; private set; }

    /// <summary>
    /// マルチ-オーナーのタイムアップまでの時間
    /// </summary>
    public float MultiOwnerTimeUp { get; private set; }

    /// <summary>
    /// マルチチャットでマナバーストを発動するためのボーナス値
    /// </summary>
    public float MultiChatToManaburstValue { get; private set; }

    /// <summary>
    /// マナバースト時攻撃力補正値
    /// </summary>
    public float ManaburstAttackRate { get; private set; }

    /// <summary>
    /// 毒ダメージが有効なターン数
    /// </summary>
    public int PoisonValidTurn { get; private set; }

    /// <summary>
    /// 回復できる命パネルの割合
    /// </summary>
    public float HealPanelRate { get; private set; }

    /// <summary>
    /// 毒の継続ダメージ割合 @ Character
    /// </summary>
    public float PosionDamageRatePC { get; private set; }

    /// <summary>
    /// 毒の継続ダメージ割合 @ Enemy
    /// </summary>
    public float PosionDamageRateEN { get; private set; }

    /// <summary>
    /// 火傷の継続ダメージ割合
    /// </summary>
    public float BurnDamageRate { get; private set; }

    /// <summary>
    /// 暗闇の継続ダメージ割合
    /// </summary>
    public float DarkDamageRate { get; private set; }

    /// <summary>
    /// 凍結によるポーズ演出時間
    /// </summary>
    public float FreezePauseTime { get; private set; }

    /// <summary>
    /// 対Quest定数
    /// </summary>
    public QuestStageConstMaster StageConst { get; private set; }

    /// <summary>
    /// 対Quest定数取得
    /// </summary>
    /// <param name="areaId">クエストエリアID</param>
    /// <param name="stageId">クエストステージID</param>
    /// <param name="difficulty">クエスト難易度</param>
    public void GetStageConstant(int areaId, int stageId, Peldaria.DifficultyCode difficulty)
    {
        // The using block disposes the master connection as soon as the lookup finishes, including
        // when GetByGeo throws. In that case the assignment never runs and StageConst keeps its
        // previous value.
        using (var connection = new QuestStageConstMasterConnection())
        {
            // This overwrites any stage constants from an earlier call, storing whatever GetByGeo
            // returns as is.
            StageConst = connection.GetByGeo(areaId, stageId, difficulty);
        }
    }

    /// <summary>
    /// 強制的にシングルトンインスタンスを取り除く
    /// テスト用メソッド
    /// </summary>
    public static void Release()
    {
        // Clearing the field discards the master-derived instance values and StageConst together.
        // The static readonly timings belong to the class and are unaffected.
        if (instance != null)
        {
            instance = null;
        }
    }
}
