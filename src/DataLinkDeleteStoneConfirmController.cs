/*
 * Shows the current account's purchased and free stone counts before a data transfer. Yes moves on
 * to the final transfer confirmation with the same link result; No closes this popup.
 */
using Jalvezo.Common;
using UnityEngine;

/**
 * 連携時の石削除確認画面のコントローラー
 */
public class DataLinkDeleteStoneConfirmController : MonoBehaviour
{
    [SerializeField]
    private UILabel purchasedStone = null;

    [SerializeField]
    private UILabel freeStone = null;

    private DataLinkResult dataLinkResult;

    public void Initialize(DataLinkResult dataLinkResult)
    {
        this.dataLinkResult = dataLinkResult;

        var userStone = User.Instance.PersonInfo.stone;
        // Free stones are the total minus the purchased count. For example, 150 total and 100
        // purchased shows 50 free.
        var userFreeStone = userStone - dataLinkResult.CurrentPurchasedStone;
        purchasedStone.text = dataLinkResult.CurrentPurchasedStone.ToString();
        freeStone.text = userFreeStone.ToString();
    }

    public void OnClickYes()
    {
        DataLinkUIManager.Instance.OpenTransferFinalConfirmPopup(dataLinkResult);
    }

    public void OnClickNo()
    {
        CustomStackPopupManager.Instance.Close();
    }
}
