using System.Collections.Generic;

/// <summary>
/// アクションスキルの処理(HpRegeneration)
/// </summary>
public class ActionSkillHpRegeneration : CharacterActionBase
{
	/// <summary>
	/// 影響を与えるキャラクターの一時保存
	/// </summary>
	protected List<QuestCharacterUnit> targetUnit;
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="unit">動作主.</param>
	/// <param name="targetUnit">影響を与えるキャラクター.</param>
	public ActionSkillHpRegeneration(QuestCharacterUnit unit, List<QuestCharacterUnit> targetUnit) : base(unit)
	{
		this.targetUnit = targetUnit;
	}

	/// <summary>
	/// ヒット演出で状態の変更を行うのでその処理を記述
	/// </summary>
	/// <param name="effectPath">使用するエフェクトのパス.</param>
	public override void OnHit(string effectPath)
	{
		// Each target gets the regeneration value and turn count from the acting unit's action
		// skill when the hit effect lands.
		foreach(var unit in this.targetUnit)
		{
			unit.Data.HpRegenerationStatus.Set(this.unit.Data.ActionSkill.SkillData.Value, this.unit.Data.ActionSkill.SkillData.Turn);
		}
	}
}
