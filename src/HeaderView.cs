/*
 * Forwards the header's stamina-plus and stone-plus clicks to the command set by Init.
 */
using UnityEngine;

public class HeaderView : MonoBehaviour
{
    private HeaderCommand command;

    public void Init(HeaderCommand command)
    {
        this.command = command;
    }

    public void OnClickStaminaPlus()
    {
        command.RecoveryStamina();
    }

    public void OnClickStonePlus()
    {
        command.PurchaseStone();
    }
}
