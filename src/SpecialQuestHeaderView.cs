/*
 * Sets the scene title label either to the translated special quest title or to a chosen area's
 * name. The button sends the player back to the quest map scene through the menu-set scene change.
 */
using Peldaria;
using UnityEngine;

public class SpecialQuestHeaderView : MonoBehaviour
{
    #region Field

    /** シーンのタイトルラベル */
    [SerializeField]
    private UILabel sceneTitle;
    #endregion

    #region PublicMethod

    public void SwitchAreasTitle()
    {
		sceneTitle.text = Localizer.Translate(Jalvezo.Common.DictionaryKeys.QuestPrior.QuestSpecial);
    }

	public void SwitchStagesTitle(PersonSpecialQuestArea spArea)
	{
		sceneTitle.text = spArea.master.Name;
	}

    #endregion

    #region UnityEvent

    /// <summary>
    /// クエスト一覧画面に戻る
    /// </summary>
    public void OnQuestMapBtn()
    {
		SceneManager.GotoSceneWithMenuSetAsync(SceneName.QuestMap);
    }
    #endregion
}
