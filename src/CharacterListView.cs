/*
 * Forwards list-item and sort-button clicks to the CharacterListCommand given in Init; Init must
 * run first, because both handlers call the command without a null check.
 */
using Peldaria;
using UnityEngine;

public class CharacterListView : MonoBehaviour
{
    private CharacterListCommand command;

    public void Init(CharacterListCommand command)
    {
        this.command = command;
    }
    
    public void OnClickListItem(PersonCharacter chara)
    {
        command.GotoJobTreeScene(chara);
    }

    /// <summary>ソートボタン押下時 </summary>
    public void OnClickSortButton()
    {
        command.OpenNarrowDownPopup();
    }
}
