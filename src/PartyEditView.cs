/*
 * Forwards the screen's button and grid-item clicks to the command. Init must run first;
 * PartyEditSceneController.Init does this.
 */
using Jalvezo.Common;
using UnityEngine;

public class PartyEditView : MonoBehaviour
{
    private PartyEditCommand command;

    public void Init(PartyEditCommand command)
    {
        this.command = command;
    }

    #region Action通知

    public void OnClickDetermine()
    {
        command.PartyEditDetermine();
    }

    public void OnClickCancel()
    {
        command.SelectCancel();
    }

    public void OnBackScene()
    {
        command.CloseScene();
    }

    public void OnClickSort()
    {
        command.OpenSortPopup();
    }

    public void OnClickJobChange()
    {
        command.OpenJobChangeScene();
    }

    /// <summary> GridItemをクリックした通知 </summary>
    public void OnClickGridItem(PartyEditCharacterInfo info)
    {
        // A tapped grid item goes straight to the compare UI with its character entry.
        command.OpenCompareUI(info);
    }


    #endregion

    // Use this for initialization
    void Awake()
    {
    }
}
