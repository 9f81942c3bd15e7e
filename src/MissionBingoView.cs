/*
 * Shows the current bingo card and chooses the 3×3 or 5×5 grid from the card's panel count each
 * time the bound card changes. OnUpdateBingoCard sets the current panel views and effect parents,
 * initializes them in pairs by index, and refreshes the line display. GetPanelByCoord and the
 * effect controller then read these current lists.
 */
using System.Collections.Generic;
using Jackpot;
using Peldaria;
using UnityEngine;

public class MissionBingoView : MonoBehaviour
{
    private static readonly int TutorialCardPanelCount = 9;

    [SerializeField]
    private UIGrid card9Grid;

    [SerializeField]
    private UIGrid card25Grid;

    [SerializeField] 
    private List<MissionBingoPanelView> grid9PanelList;

    [SerializeField]
    private List<MissionBingoPanelView> grid25PanelList;

    [SerializeField] private List<GameObject> bingoEffectParentForTutorial;

    [SerializeField] private List<GameObject> bingoEffectParentForChallenge;

    [SerializeField] private BingoLineManager bingoLineManager;

	private MissionBingoViewModel viewModel;

    private List<MissionBingoPanelView> CurrentPanelList { get; set; }

    public List<GameObject> CurrentPanelEffectParentList { get; private set; }

    /// <summary>
    ///   座標から対象の開封パネルを取得.
    /// </summary>
    /// <param name="coord">パネルの座標</param>
    /// <returns>MissionBingoPanelView</returns>
    public MissionBingoPanelView GetPanelByCoord(int coord)
    {
        // パネルの座標のリスト番号をパネルから取得する（リスト番号は0から開始するので-1する）
        return CurrentPanelList[coord - 1];
    }

	/// <summary>
	///   初期化.
	/// </summary>
	public void Initialize(MissionBingoViewModel viewModel)
    {
		// Both grids stay hidden until the first card arrives.
		card9Grid.gameObject.SetActive(false);
        card25Grid.gameObject.SetActive(false);
		this.viewModel = viewModel;
	}

	public void OnUpdateBingoCard(object sender, PropertyChangedEventArgs<MissionBingoCard> e)
	{
        var card = e.NewValue;
        var panelCount = card.panels.Count;
        // Nine panels or fewer use the 3×3 grid; more panels use the 5×5 grid.
        card9Grid.gameObject.SetActive(panelCount <= TutorialCardPanelCount);
        card25Grid.gameObject.SetActive(panelCount > TutorialCardPanelCount);

		CurrentPanelList = panelCount <= TutorialCardPanelCount ? grid9PanelList : grid25PanelList;
		CurrentPanelEffectParentList = panelCount <= TutorialCardPanelCount ? bingoEffectParentForTutorial : bingoEffectParentForChallenge;
        // パネルの初期化
        for (var i = 0; i < card.panels.Count; i++)
		{
			MissionBingoPanel panel = card.panels[i];
            // Panel i is paired with effect parent i, so each list must hold at least as many
            // entries as the card has panels.
            CurrentPanelList[i].Initialize(panel, CurrentPanelEffectParentList[i]);
        }

        // ビンゴラインの表示を更新
        bingoLineManager.UpdateDisplay(card.lines);
    }
}
