/*
 * Shows the player's name, blanked until the name-setting tutorial step is passed.
 */
using Jalvezo.Common;
using UnityEngine;

public class HeaderPersonNameController : MonoBehaviour
{
    [ObjectLabel("プレイヤー名", typeof(UILabel))]
    [SerializeField]
    private UILabel playerNameLabel;

    public void SetPlayerName(string name)
    {
        if (!AccountTutorialUtil.IsPassedState(AccountTutorialUtil.TutorialState.SetName))
        {
            name = string.Empty;
        }

        playerNameLabel.text = name;
    }
}
