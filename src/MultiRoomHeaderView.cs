/*
 * Fills in the room header. Initialize shows the stage name read from the master data, shows one
 * object only for private rooms, and enables the boost button when any boost content is enabled.
 * The boost button opens a list popup with the stored contents and stone count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MultiRoomHeaderView : MonoBehaviour
{
    [SerializeField]
    private UILabel title;

    [SerializeField]
    private GameObject enableBtn;

    [SerializeField]
    private Jalvezo.Common.ButtonAction boostBtn;

    private List<QuestBoostContent> boostContents;
    private int personStone;

    public void Initialize(int areaId
                         , int stageId
                         , bool isPrivate
                         , List<QuestBoostContent> contents
                         , int personStone)
    {
        boostContents = contents;
        this.personStone = personStone;

        // The master connection is disposed by the using block as soon as the stage name is read.
        using (var masterConnection = new QuestStageModelMasterConnection())
        {
            title.text = masterConnection.GetByIds(areaId, stageId).Name;
        }

        enableBtn.SetActive(isPrivate);
        boostBtn.Enabled = contents.Any(c => c.IsEnable);
    }

    public void OnBoostBtn()
    {
        var boostMenu = CustomStackPopupManager.Instance.Open("Default/Prefabs/UI/Common/BoostContentListPopupView", null)
            .GetComponent<QuestBoostContentListPopupView>();
        // Whatever entry is chosen, the callback only closes the popup; nothing is applied here.
        boostMenu.Initialize(boostContents, personStone, true, (content) =>
        {
            CustomStackPopupManager.Instance.Close();
        });
    }
}
