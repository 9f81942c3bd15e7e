using System;
using Jalvezo.Common;
using Peldaria;
using UnityEngine;

/// <summary>
/// Asks before stones are spent (a draw, a stamina recovery, a continue): the message, the stones
/// had and those left after. With too few stones it offers the stone shop instead. Yes runs the
/// caller's accept action (which closes the popup with Close), No its deny action and closes.
/// </summary>
public class StoneUseConfirmPopupController : MonoBehaviour
{
    private static readonly string PrefabPath = "Default/Prefabs/UI/Common/StoneUseConfirmPopup";

    [SerializeField]
    private UILabel messageLabel;

    [SerializeField]
    private UILabel haveStoneLabel;

    [SerializeField]
    private UILabel afterStoneLabel;

    private Action acceptHandler;

    private Action denyHandler;

    public static void Open(string message, int price, Action acceptHandler, Action denyHandler = null)
    {
        var have = User.Instance.PersonInfo.stone;
        if (have < price)
        {
            CommonPopup.Instance.Open(
                Localizer.Translate(DictionaryKeys.Common.ErrorLackStone),
                DictionaryKeys.Common.No,
                () =>
                {
                    CommonPopup.Instance.Close();
                    if (denyHandler != null)
                    {
                        denyHandler();
                    }
                },
                DictionaryKeys.Common.Yes,
                () =>
                {
                    CommonPopup.Instance.Close();
                    StoneShopPopupManager.Instance.Open(null);
                });
            return;
        }
        CustomPopup.Open(PrefabPath, obj =>
        {
            var popup = obj.GetComponent<StoneUseConfirmPopupController>();
            popup.acceptHandler = acceptHandler;
            popup.denyHandler = denyHandler;
            popup.messageLabel.text = message;
            popup.haveStoneLabel.text = have.ToString();
            popup.afterStoneLabel.text = (have - price).ToString();
        });
    }

    public static void Close()
    {
        CustomPopup.Close();
    }

    public void OnClickYes()
    {
        if (acceptHandler != null)
        {
            acceptHandler();
        }
    }

    public void OnClickNo()
    {
        if (denyHandler != null)
        {
            denyHandler();
        }
        Close();
    }
}
