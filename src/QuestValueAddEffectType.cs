#pragma warning disable 1591

/// <summary>
/// 加算型のスキル効果. 加算量は SkillValueAdd に入っている.
/// 適用されるタイミングはそれぞれ QuestSkillActivation.cs でやってる
/// </summary>
public enum QuestValueAddEffectType
{
    /// <summary>
    /// Values follow declaration order. Add new effects after AttackUpByBurnPanel so existing
    /// numbers keep their meaning.
    /// </summary>
    AttackFixed,
    DefenseFixed,
    Hp,
    HpFixed,       // 最大HPに対する割合で回復量を決定しない場合
    HealUp,        // 回復魔法回復量アップ時
    Freeze,
    OperationTime, // タッチ操作制限検査時間を伸ばす
    SkillCountBoost,

    ThrowProtectionStatus,

    ChatToManaburstValue,
    SkillFirstCountBoost,

    //デフォルトチェイン加算
    ChainBoost,
    
    // AUTO版のパネル「攻」を獲得した回数パネルの色毎に<SkillValues>に入っている数分だけ攻撃アップ。
    AutoPlayAttackMagnify,

    // 上記AutoPlayAttackMagnifyを「何step目」毎に反映するか
    AutoPlayAttackMagnifyStep,

    // skillのstep毎回復アップ（回復のスキル・キャラクター区別なし）
    AutoPlayHealUpStep,

    AttackUpByBurnPanel,
}
