using UnityEngine;

/// <summary>
/// アクションスキルの処理(Debuff)
/// </summary>
public class ActionSkillDebuff : CharacterActionBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="unit">動作主</param>
	public ActionSkillDebuff(QuestCharacterUnit unit) : base(unit)
	{
		//do nothing
	}
}
