using UnityEngine;
/// <summary>
/// アクションスキルの処理(Buff)
/// </summary>
public class ActionSkillBuff : CharacterActionBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="unit">動作主</param>
	public ActionSkillBuff(QuestCharacterUnit unit) : base(unit)
	{
		//do nothing
	}
}
