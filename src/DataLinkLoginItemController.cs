/*
 * One service row on the link page. Initialize sets its icon and name from the service type, and
 * the owning controller switches the row between its linked and unlinked states.
 */
using Jalvezo.Common;
using UnityEngine;

/**
 * 引き継ぎトップの各項目のUI
 */
public class DataLinkLoginItemController : MonoBehaviour
{
    [SerializeField]
    private UILabel serviceNameLabel = null;

    [SerializeField]
    private UIWidget linkLabel = null;

    [SerializeField]
    private ButtonAction loginBtn = null;

    [SerializeField]
    private ButtonAction logoutBtn = null;

    [SerializeField]
    private UISprite icon = null;

    private DataLinkServiceType serviceType;

    public void Initialize(DataLinkServiceType serviceType)
    {
        this.serviceType = serviceType;
        icon.spriteName = DataLinkUIUtil.GetServiceIconSpriteName(serviceType);
        serviceNameLabel.text = DataLinkUtil.GetServiceName(serviceType);
    }

    public void SetServiceName(string serviceName)
    {
        serviceNameLabel.text = serviceName;
    }

    public void SetLoginBtn(bool isLogin)
    {
        // Linked shows the logout button and the linked label and hides login. Unlinked is the
        // exact reverse, so exactly one of the two buttons is visible.
        if (isLogin)
        {
            loginBtn.gameObject.SetActive(false);
            logoutBtn.gameObject.SetActive(true);
            linkLabel.gameObject.SetActive(true);
        }
        else
        {
            loginBtn.gameObject.SetActive(true);
            logoutBtn.gameObject.SetActive(false);
            linkLabel.gameObject.SetActive(false);
        }
    }

    public void SetLogoutBtnEnabled(bool enabled)
    {
        // Only toggles whether the button can be pressed; its visibility stays under SetLoginBtn.
        logoutBtn.Enabled = enabled;
    }
}
