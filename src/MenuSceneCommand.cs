/*
 * Carries out each menu button action: opening modal scenes, switching to scenes with the menu
 * set, showing web views or a popup, and going back to the title or home. MenuSceneView forwards
 * its taps here. MenuSceneController creates one instance per menu scene and passes in the view
 * model it keeps.
 */
using Peldaria;
using Newtonsoft.Json.Linq;
using Jalvezo.Common;
using UnityEngine;

public class MenuSceneCommand
{
    // ビューモデルオブジェクト
    private MenuSceneViewModel viewModel;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="viewModel">ビューモデルオブジェクト</param>
    public MenuSceneCommand(MenuSceneViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    /// <summary>
    /// プロフィールを開く
    /// </summary>
    public void OpenProfile()
    {
        // Without signed-in person data the profile scene is not opened; the call only logs and
        // returns.
        var account = User.Instance.PersonInfo;
        if (account != null)
        {
            // The profile opens for the current user's own id, with the default opening origin.
            var param = ProfileSceneController.CreateParams(account.id, ProfileSceneController.WhereOpenedProfile.Default);
            SceneManager.OpenModalScene(SceneName.Profile,param);
        }
        else{
            Debug.Log("MenuCommand.OpenProfile : Can't get account data");
        }
    }

    /// <summary>
    /// プレゼントボックスを開く
    /// </summary>
    public void OpenPresentBox()
    {
        SceneManager.OpenModalScene(SceneName.PresentBox, null);
    }

    /// <summary>
    /// シナリオアーカイブを開く
    /// </summary>
    public void OpenScenarioArchive()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.ScenarioArchive, null);
    }

    /// <summary>
    /// キャプチャ用のページを開く
    /// </summary>
    public void OpenCapture()
    {
        // Opens the page in the system browser, not inside a web view.
        Application.OpenURL("https://www.brivara.com/");
    }

    /// <summary>
    /// 入手履歴を開く
    /// </summary>
    public void OpenPurchaseLog()
    {
        // The popup is opened by prefab path, and its PurchaseHistoryController is initialized
        // right after opening. The prefab must carry that component, or GetComponent returns null
        // and the Initialize call throws.
        CustomStackPopupManager.Instance.Open("Default/Prefabs/UI/PurchaseHistory/PurchaseHistoryPopup")
            .GetComponent<PurchaseHistoryController>().Initialize();
    }

    /// <summary>
    /// 利用規約を開く
    /// </summary>
    public void OpenPolicy()
    {
        WebViewManager.Instance.Open(
            WebViewIds.LegalTermsOfService,
            null
        );
    }

    /// <summary>
    /// プライバシーポリシーを開く
    /// </summary>
    public void OpenPrivacyPolicy()
    {
        WebViewManager.Instance.Open(
            WebViewIds.LegalPrivacyPolicy,
            null
        );
    }

    /// <summary>
    /// 本体設定を開く
    /// </summary>
    public void OpenSetting()
    {
        // Settings and the scenario archive use the synchronous menu-set transition.
        SceneManager.GotoSceneWithMenuSet(
            SceneName.Settings,null
        );
    }


    public void OpenChatCustomize()
    {
        SceneManager.OpenModalScene(SceneName.ChatCustomize, null);
    }

    /// <summary>
    /// ヘルプを開く
    /// </summary>
    public void OpenHelp()
    {
        WebViewManager.Instance.Open(
            WebViewIds.HelpTop,
            null
        );
    }

    /// <summary>
    /// クレジットを開く
    /// </summary>
    public void OpenCredit()
    {
        WebViewManager.Instance.Open(
            WebViewIds.Credit,
            null
        );
    }

    /// <summary>
    /// 著作権を開く
    /// </summary>
    public void OpenCopyright()
    {
        WebViewManager.Instance.Open(
            WebViewIds.Copyright,
            null
        );
    }

    /// <summary>
    /// タイトルに戻る
    /// </summary>
    public void GoToTitle()
    {
        // After the title scene change is requested, all field BGM is stopped in the same call.
        SceneManager.GotoScene(SceneName.Title, null, true);

        // BGM停止
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopFieldAll);
    }

    /// <summary>
    /// ホームに戻る
    /// </summary>
    public void GoToHome()
    {
        // Home is reached through the asynchronous menu-set transition, unlike archive and
        // settings, which use the synchronous one.
        SceneManager.GotoSceneWithMenuSetAsync(SceneName.Home, null);
    }
}
