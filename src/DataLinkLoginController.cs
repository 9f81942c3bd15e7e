/*
 * Drives the account-link top page from a map of linked flags per service, built from the server
 * status. Each button chooses between Link and Unlink from that map and, for Facebook and the game
 * service, from the current sign-in state. Link and Unlink call DataLinkManager and hand the
 * result to DataLinkUIManager. That either ends the flow or, when transferable data exists, opens
 * the transfer confirmation with this controller so it can refresh the page later. UpdateUI
 * redraws every item from the map. A separate cache-clear path wipes local caches and restarts
 * from the intro scene.
 */
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/**
 * 引き継ぎトップページのコントローラー
 */
public class DataLinkLoginController : MonoBehaviour
{
    [SerializeField]
    private DataLinkLoginItemController facebookItem = null;

    [SerializeField]
    private DataLinkLoginItemController rennotoIdItem = null;

    [SerializeField]
    private DataLinkLoginItemController gameServiceItem = null;

    [SerializeField]
    private UIGrid btnGrid = null;

    /// <summary>
    /// The raw server status is kept so Link can pass the entry for each service to
    /// DataLinkManager.
    /// </summary>
    private DataLinkStatusResponse dataLinkStatus;
    /// <summary>
    /// Linked flag per service. Later updates only overwrite keys already present and never add new
    /// ones.
    /// </summary>
    private Dictionary<DataLinkServiceType, bool> linkedDict;
    /// <summary>
    /// Chosen from the platform in both Initialize and UpdateUI: GameCenter on iOS and in the
    /// editor, Gpgs elsewhere.
    /// </summary>
    private DataLinkServiceType gameServiceType;

    public void Initialize(DataLinkStatusResponse dataLinkStatus)
    {
        this.dataLinkStatus = dataLinkStatus;
        linkedDict = DataLinkUtil.CreateLinkedStatusDict(dataLinkStatus);

        facebookItem.Initialize(DataLinkServiceType.Facebook);
        rennotoIdItem.Initialize(DataLinkServiceType.RennoToID);
        
        if (Jackpot.Platform.IsIos() || Jackpot.Platform.IsEditor())
        {
            gameServiceType = DataLinkServiceType.GameCenter;
        }
        else
        {
            gameServiceType = DataLinkServiceType.Gpgs;
        }
        
        gameServiceItem.Initialize(gameServiceType);

        UpdateUI();
    }

    public void OnClickGameService()
    {
        // The service counts as linked only if the player is signed in and the map says linked.
        // Otherwise the tap starts a new link, even when the map is true but sign-in was lost.
        DataLinkManager.Instance.IsSignIn(gameServiceType, isSignIn =>
        {
            if (isSignIn && linkedDict[gameServiceType])
            {
                Unlink(gameServiceType);
            }
            else
            {
                Link(gameServiceType);
            }
        });
    }

    public void OnClickFacebook()
    {
        var serviceType = DataLinkServiceType.Facebook;

        DataLinkManager.Instance.IsSignIn(serviceType, isSignIn =>
        {
            if (isSignIn && linkedDict[serviceType])
            {
                Unlink(serviceType);
            }
            else
            {
                Link(serviceType);
            }
        });
    }

    public void OnClickRennoToID()
    {
        var serviceType = DataLinkServiceType.RennoToID;
        // Unlike the other services, this one decides from the map alone, with no sign-in check.
        if (linkedDict[serviceType])
        {
            Unlink(serviceType);
        }
        else
        {
            Link(serviceType);
        }
    }

    public void OnClickCacheClear()
    {
        // Closes the link page first. Both CommonPopup confirmations must be accepted before
        // CacheClear runs, and No at either step just closes the popup.
        CustomStackPopupManager.Instance.Close();

        var yes = Localizer.Translate(DictionaryKeys.Common.Yes);
        var no = Localizer.Translate(DictionaryKeys.Common.No);

        CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Title.CacheClearConfirm), 
            new PopupButton(no, CommonPopup.Instance.Close), 
            new PopupButton(yes, () =>
            {
                CommonPopup.Instance.Close();
                CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Title.CacheClearConfirm2),
                    new PopupButton(no, CommonPopup.Instance.Close),
                    new PopupButton(yes, CacheClear));
            }));
    }

    public void OnClickClose()
    {
        CustomStackPopupManager.Instance.Close();
    }

    public void UpdateUI()
    {
        var manager = DataLinkManager.Instance;

        manager.IsSignIn(DataLinkServiceType.Facebook, isSignIn =>
        {
            facebookItem.SetLoginBtn(isSignIn && linkedDict[DataLinkServiceType.Facebook]);
        });

        rennotoIdItem.SetLoginBtn(linkedDict[DataLinkServiceType.RennoToID]);

        if (Jackpot.Platform.IsIos() || Jackpot.Platform.IsEditor())
        {
            gameServiceType = DataLinkServiceType.GameCenter;
        }
        else
        {
            gameServiceType = DataLinkServiceType.Gpgs;
        }

        manager.IsSignIn(gameServiceType, isSignIn =>
        {
            SetupGameServiceBtn(gameServiceType, isSignIn && linkedDict[gameServiceType]);
        });
    }

    public void UpdateUI(DataLinkServiceType serviceType, bool isLinked)
    {
        // The map is updated first so the redraw reads the new flag.
        UpdateLinkStatusDict(serviceType, isLinked);
        UpdateUI();
    }

    private void UpdateLinkStatusDict(DataLinkServiceType serviceType, bool isLinked)
    {
        if (linkedDict.ContainsKey(serviceType))
        {
            linkedDict[serviceType] = isLinked;
        }
    }

    private void Link(DataLinkServiceType serviceType)
    {
        var manager = DataLinkManager.Instance;
        var ui = DataLinkUIManager.Instance;
        DataLink dataLinkStatus = DataLinkUtil.GetDataLinkStatus(serviceType, this.dataLinkStatus);

        manager.Link(serviceType, result =>
        {
            if (result.Error != DataLinkErrorType.None)
            {
                ui.ExitError(result);
                return;
            }

            // When the server returns account data that can be moved, the flag is left unchanged
            // here and the transfer confirm popup takes over. Otherwise the link is recorded and
            // the flow ends.
            if (manager.CanTransferOptions(serviceType, result.Options))
            {
                ui.OpenTransferConfirmPopup(result, this);
            }
            else
            {
                UpdateUI(serviceType, true);
                ui.ExitSuccess(DataLinkUIMessageType.Logined, result);
            }
        }, dataLinkStatus);
    }

    private void Unlink(DataLinkServiceType serviceType)
    {
        var manager = DataLinkManager.Instance;
        var ui = DataLinkUIManager.Instance;

        manager.Unlink(serviceType, result =>
        {
            if (result.Error != DataLinkErrorType.None)
            {
                ui.ExitError(result);
                return;
            }

            UpdateUI(serviceType, false);
            ui.ExitSuccess(DataLinkUIMessageType.Logouted, result);
        });
    }

    private void SetupGameServiceBtn(DataLinkServiceType serviceType, bool isSignInAndLinked)
    {
        gameServiceItem.SetLoginBtn(isSignInAndLinked);

        if (serviceType == DataLinkServiceType.GameCenter && isSignInAndLinked)
        {
            //iOSはGCからログアウトすることが出来ないので、ログイン時はログアウトButtonを押下不可にする
            gameServiceItem.SetLogoutBtnEnabled(false);
        }
        else
        {
            // Re-enabled in every other case, since an earlier call may have disabled it.
            gameServiceItem.SetLogoutBtnEnabled(true);
        }
    }

    private void CacheClear()
    {
        CommonPopup.Instance.Close();

        // Removes Unity's asset cache, the resource filesystem and both client database files. The
        // game then restarts from the intro scene once the toast finishes.
        Caching.CleanCache();
        ResourceManager.FormatFilesystem();
        ClientDbDownloader.DeleteDecryptedFile();
        ClientDbDownloader.DeleteEncryptedFile();

        Toast.Open(Localizer.Translate(DictionaryKeys.Title.CacheCleared), () =>
        {
            SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopBgmAll);
            SceneManager.GotoSceneAsync(SceneName.Intro);
        });
    }
}
