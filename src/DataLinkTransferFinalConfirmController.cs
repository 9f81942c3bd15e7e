/*
 * Final side-by-side check of the current account against the linked one before a data transfer.
 * Initialize fills both columns. Yes sends the transfer and ends the flow through
 * DataLinkUIManager with either success or error, and No closes the popup. A lock flag stops
 * repeat sends and keeps No from closing the popup while the transfer request is pending.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/**
 * 連携時のデータ移行最終確認画面のコントローラー
 */
public class DataLinkTransferFinalConfirmController : MonoBehaviour
{
    [SerializeField]
    private UILabel id = null;

    [SerializeField]
    private UILabel name = null;

    [SerializeField]
    private UILabel level = null;

    [SerializeField]
    private UILabel stone = null;

    [SerializeField]
    private UILabel coin = null;

    [SerializeField]
    private UILabel lastLogin = null;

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
    private UISprite linkedIcon = null;

    private DataLinkResult dataLinkResult;

    /// <summary>
    /// Set on Yes and cleared in the transfer callback, whatever the result.
    /// </summary>
    private bool isLockBtns;

    public void Initialize(DataLinkResult dataLinkResult)
    {
        this.dataLinkResult = dataLinkResult;
        this.isLockBtns = false;

        var userData = User.Instance.PersonInfo;
        id.text = userData.id.ToString();
        name.text = userData.name;
        level.text = userData.level.ToString();
        stone.text = userData.stone.ToString();
        coin.text = userData.coin.ToString();
        lastLogin.text = DateUtil.ToElapsedTimeFormat(userData.last_login_at);

        // Same selection rule as the earlier confirm screen: the first option marked selected is
        // the linked account.
        var selectedOption = dataLinkResult.Options.Find(option => option.selected);
        var linkedData = selectedOption.person;

        linkedId.text = linkedData.id.ToString();
        linkedName.text = linkedData.name;
        linkedLevel.text = linkedData.level.ToString();
        linkedStone.text = linkedData.stone.ToString();
        linkedCoin.text = linkedData.coin.ToString();
        linkedLastLogin.text = DateUtil.ToElapsedTimeFormat(linkedData.last_login_at);

        // The sprite's object name is set to the same icon name as its sprite.
        linkedIcon.name = linkedIcon.spriteName =
            DataLinkUIUtil.GetServiceIconSpriteName(dataLinkResult.ServiceType);
    }

    public void OnClickYes()
    {
        if (isLockBtns)
        {
            return;
        }

        isLockBtns = true;
        // Exactly one outcome is reported: ExitError on any error, otherwise ExitSuccess with the
        // Transfered message.
        DataLinkManager.Instance.Transfer(dataLinkResult, result =>
        {
            isLockBtns = false;
            if (result.Error != DataLinkErrorType.None)
            {
                DataLinkUIManager.Instance.ExitError(result);
                return;
            }

            DataLinkUIManager.Instance.ExitSuccess(DataLinkUIMessageType.Transfered, result);
        });
    }

    public void OnClickNo()
    {
        if (isLockBtns)
        {
            return;
        }

        CustomStackPopupManager.Instance.Close();
    }
}
