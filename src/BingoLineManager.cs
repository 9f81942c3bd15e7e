/*
 * Shows which bingo lines on the current card are complete, using either a 3-wide or a 5-wide line
 * view. UpdateDisplay picks the view from the line count. The ActivePanelType setter activates
 * that view and hides the other, and then each line's is_opened flag switches its display by
 * index.
 */
using System.Collections.Generic;
using Peldaria;
using UnityEngine;

public class BingoLineManager : MonoBehaviour
{
    private static readonly int TutorialLinePanelCount = 3;

    private static readonly int ChallengeLinePanelCount = 5;

    [SerializeField] private BingoLineView panel9;

	[SerializeField] private BingoLineView panel25;

    private List<int> completeLiens;

    private PanelType panelType;

    private int lineLength;

    private BingoLineView currentPanel;

    public enum PanelType
	{
        Tutorial = 0,

        Challenge = 1
    }
    
    /// <summary>
    /// Setting this changes lineLength, currentPanel and the active view; any value other than
    /// Challenge selects the 3-wide view.
    /// </summary>
    private PanelType ActivePanelType
    {
        get { return panelType; }
        set
        {
            panelType = value;

            switch (panelType)
            {
                case PanelType.Challenge:
                    lineLength = ChallengeLinePanelCount;
                    currentPanel = panel25;
                    panel9.gameObject.SetActive(false);
                    panel25.gameObject.SetActive(true);

                    break;

                default:
                    lineLength = TutorialLinePanelCount;
                    currentPanel = panel9;
                    panel9.gameObject.SetActive(true);
                    panel25.gameObject.SetActive(false);

                    break;
            }
        }
    }

    #region Function

    public void UpdateDisplay(List<MissionBingoLine> panelLines)
    {
        // More than 9 lines selects the 5-wide view, for example the 12 lines of a 5×5 card; a 3×3
        // card has 8.
        if (panelLines.Count > 9)
        {
            ActivePanelType = PanelType.Challenge;
        }
        else
        {
            ActivePanelType = PanelType.Tutorial;
        }

        CheckBingoLineAndSetActive(panelLines);
    }

    private void CheckBingoLineAndSetActive(List<MissionBingoLine> lines)
    {
        for (var i = 0; i < lines.Count; i++)
        {
            // Line i in the list drives line i in the view.
            currentPanel.SwitchBingoLineDisplay(i, lines[i].is_opened);
        }
    }

    #endregion
}
