/*
 * Extends the auto-skill dialog item so that, after the base setup, a unit whose data has auto
 * skill disabled shows the disabled view in place of the skill detail view.
 */
using UnityEngine;
using Jalvezo.Common;

/// <summary>
/// 自動スキルダイアログに表示される項目のフレンド専用機能を実装するクラス
/// </summary>
public class QuestUIFriendAutoSkillDialogItem : QuestUIAutoSkillDialogItem
{
	[SerializeField]
	[ObjectLabel("通常のスキル詳細表示セット", typeof(GameObject))]
	protected GameObject skillDetailViewContainer;

	[SerializeField]
	[ObjectLabel("フレンドでない場合の表示セット", typeof(GameObject))]
	protected GameObject disableViewContainer;

	/// <summary>
	/// 初期化。
	/// </summary>
	/// <param name="unit">ユニット</param>
	public override void Init(QuestCharacterUnit unit)
	{
		base.Init(unit);

		// Only the disabled case changes the containers; an enabled unit keeps whatever active
		// state they already had.
		if (unit.Data.IsEnableAutoSkill == false)
		{
			skillDetailViewContainer.SetActive(false);
			disableViewContainer.SetActive(true);
		}
	}
}
