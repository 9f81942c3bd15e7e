/*
 * Opens the stone shop popup through the stacked popup manager and supplies it with an
 * age-confirmation flow that the popup view can start. The first question is answered yes or no;
 * no leads to a second question instead of ending the flow. Each final answer is stored in player
 * prefs and then runs the agree or disagree action the view passed in. When the shop popup closes,
 * the callback given to Open receives the current billing state.
 */
using System;
using Peldaria;
using Jalvezo.Common;

public class StoneShopPopupManager
{
    #region Singleton
    static StoneShopPopupManager instance;

    public StoneShopPopupManager()
    {
    }

    public static StoneShopPopupManager Instance
    {
        get
        {
            // Created lazily on first access.
            if (instance == null)
            {
                instance = new StoneShopPopupManager();
            }
            return instance;
        }
    }
    #endregion

    public static readonly string PopupPrefabPath = "Default/Prefabs/UI/StoneShop/StoneShopPopup";


    Action<BillingState> resultCallback;

    public bool HasConfirmAge
    {
        get
        {
            // Only a stored 1 reads as true.
            return (PlayerPrefsUtil.GetInt(PrefKey.STONE_SHOP_CONFIRM_AGE) == 1);
        }
        private set
        {
            PlayerPrefsUtil.SetInt(PrefKey.STONE_SHOP_CONFIRM_AGE, value ? 1 : 0);
            // Saved at once so the answer survives the app quitting before a later save.
            UnityEngine.PlayerPrefs.Save();
        }
    }

    public void Open(Action<BillingState> resultCallback = null)
    {
        // Kept for OnClose; each Open replaces the previous callback, and null means nothing is
        // reported on close.
        this.resultCallback = resultCallback;
        CustomStackPopupManager.Instance.Open(
            PopupPrefabPath,
            (go) =>
            {
                go.GetComponent<StoneShopPopupView>().Initialize(OpenConfirmAge);
            },
            OnClose,
            null
        );
    }

    void OpenConfirmAge(Action agreeAction, Action disagreeAction)
    {
        // The caller's action runs first, then the topmost popup closes; a null action becomes
        // just the close.
        agreeAction += () =>
        {
            CustomStackPopupManager.Instance.Close();
        };
        disagreeAction += () =>
        {
            CustomStackPopupManager.Instance.Close();
        };

        // The handler passed third closes the whole popup stack.
        CustomStackPopupManager.Instance.OpenCommonPopup(null, null, () =>
        {
            CustomStackPopupManager.Instance.CloseAll();
        }).Initialize(
              Localizer.Translate(DictionaryKeys.StoneShop.ConfirmAge),
              new PopupButton(DictionaryKeys.Common.No, () =>
              {
                  // Answering no moves to a second question rather than declining.
                  OpenConfirmPermitMinor(agreeAction, disagreeAction);
              }),
              new PopupButton(DictionaryKeys.Common.Yes, () =>
              {
                  HasConfirmAge = true;
                  agreeAction();
              })
              );
    }

    void OpenConfirmPermitMinor(Action agreeAction, Action disagreeAction)
    {

        // Both handlers close this popup before storing the answer; declining here stores false.
        Action noAction = () =>
        {
            CustomStackPopupManager.Instance.Close();
            HasConfirmAge = false;
            disagreeAction();
        };
        Action yesAction = () =>
        {
            CustomStackPopupManager.Instance.Close();
            HasConfirmAge = true;
            agreeAction();
        };
        CustomStackPopupManager.Instance.OpenCommonPopup(null, null, noAction).Initialize(
                    Localizer.Translate(DictionaryKeys.StoneShop.ConfirmPermitMinor),
                    new PopupButton(DictionaryKeys.Common.No, noAction),
                    new PopupButton(DictionaryKeys.Common.Yes, yesAction)
                );
    }

    private void OnClose(UnityEngine.GameObject go)
    {
        // Reports the billing state as it is at close time.
        if (resultCallback != null)
            resultCallback(BillingManager.Instance.State);
    }

}
