/*
 * Shows the account already tied to the chosen service and asks whether to move to it. Yes goes
 * through the stone confirmation when the current account holds any stones, and straight to the
 * final confirmation otherwise. No cancels the pending transfer on the server and signs out of the
 * service. It then either ends the flow or refreshes the link page that opened this popup.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/**
 * 連携時のデータ移行確認画面のコントローラー
 */
public class DataLinkTransferConfirmController : MonoBehaviour
{
    [SerializeField]
    private UILabel linkedId = null;

    [SerializeField]
    private UILabel linkedName = null;

    [SerializeField]
    private UILabel linkedLevel = null;

    [SerializeField]
    private UILabel linkedStone = null;

    [SerializeField]
    private UILabel linkedCoin = null;

    [SerializeField]
    private UILabel linkedLastLogin = null;

    [SerializeField]
    private UILabel descLabel1 = null;

    [SerializeField]
    private UISprite icon = null;

	private DataLinkResult dataLinkResult;
    /// <summary>
    /// Null when the popup was opened from outside the link page. OnClickNo then reports through
    /// DataLinkUIManager instead of refreshing a page.
    /// </summary>
    private DataLinkLoginController loginController;

    /// <summary>
    /// Blocks repeated No taps while a cancel request is in flight.
    /// </summary>
    private bool isLockBtns;

    private int currentPurchasedStone;

    public void Initialize(DataLinkResult dataLinkResult, DataLinkLoginController loginController)
    {
        this.dataLinkResult = dataLinkResult;
        this.loginController = loginController;
        this.isLockBtns = false;

        // Expects an option with selected set; the first match supplies the account shown.
        var selectedOption = dataLinkResult.Options.Find(x => x.selected);

        var serviceTypeStr = DataLinkUtil.GetServiceName(dataLinkResult.ServiceType);
        descLabel1.text = Localizer.Translate(DictionaryKeys.DataLink.ExistLinkedData, serviceTypeStr);

        var linkedData = selectedOption.person;
        linkedId.text = linkedData.id.ToString();
        linkedName.text = linkedData.name;
        linkedLevel.text = linkedData.level.ToString();
        linkedCoin.text = linkedData.coin.ToString();
        linkedStone.text = linkedData.stone.ToString();
        linkedLastLogin.text = DateUtil.ToElapsedTimeFormat(linkedData.last_login_at);
        icon.spriteName = DataLinkUIUtil.GetServiceIconSpriteName(dataLinkResult.ServiceType);
    }

    public void OnClickYes()
    {
        var userData = User.Instance.PersonInfo;
        // Any positive stone count, even 1, takes the extra step, while 0 skips it.
        if (userData.stone > 0)
        {
            DataLinkUIManager.Instance.OpenDeleteStoneConfirmPopup(dataLinkResult);
        }
        else
        {
            DataLinkUIManager.Instance.OpenTransferFinalConfirmPopup(dataLinkResult);
        }
    }

    public void OnClickNo()
    {
        if (isLockBtns)
        {
            return;
        }

        isLockBtns = true;
        DataLinkManager.Instance.CancelTransfer(dataLinkResult, result =>
        {
            isLockBtns = false;

			if (result.Error != DataLinkErrorType.None)
            {
				// Errors are reported only when there is no login page. With one, the popup stays
				// open and the lock is already released.
				if (loginController == null)
				{
					DataLinkUIManager.Instance.ExitError(result);
				}
                return;
            }

            DataLinkManager.Instance.SignOut(dataLinkResult.ServiceType);

            CustomStackPopupManager.Instance.Close();

			if (loginController == null)
			{
				DataLinkUIManager.Instance.ExitSuccess(DataLinkUIMessageType.None, new DataLinkResult(DataLinkErrorType.None, default(ErrorCode)));
			}
			else
			{
				loginController.UpdateUI();
			}
        });
    }
}
