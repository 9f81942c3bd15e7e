using UnityEngine;

/// <summary>
/// アクションスキルの処理(Heal)
/// </summary>
public class ActionSkillHeal : CharacterActionBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="unit">動作主</param>
	public ActionSkillHeal(QuestCharacterUnit unit) : base(unit)
	{
		//do nothing
	}

}
