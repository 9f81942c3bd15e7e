using Jalvezo.Common;
using Peldaria;

/// <summary>
/// The title screen's actions (TitleView forwards its taps here): the start tap signs in (an account
/// is created on the first start) and goes on to the first tutorial quest or to the update download;
/// the data linkage popup; the contact page.
/// </summary>
public class TitleCommand
{
    /// <summary>Tap on the screen: policy consent on the first start, then sign-in, then the next scene.</summary>
    public void GotoDownload()
    {
        SoundManager.Instance.PostEvent(SoundEvents.Se.Title.PlayPushStart);
        AccountTutorialUtil.LoadStatus();
        if (AccountTutorialUtil.IsPassedState(AccountTutorialUtil.TutorialState.AgreedPolicy))
        {
            LoginAndGotoNextScene();
            return;
        }
        CommonPopup.Instance.Open(
            Localizer.Translate(DictionaryKeys.Title.PolicyConsentConfirm),
            DictionaryKeys.Common.No,
            () => CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Title.PolicyCantStart)),
            DictionaryKeys.Common.Yes,
            () =>
            {
                AccountTutorialUtil.SaveStatus(AccountTutorialUtil.TutorialState.AgreedPolicy);
                LoginAndGotoNextScene();
            });
    }

    /// <summary>Opens the data linkage (account transfer) popup.</summary>
    public void OpenDataLinkagePopup()
    {
        DataLinkUIManager.Instance.OpenLoginPopup(result => { });
    }

    /// <summary>Opens the contact page.</summary>
    public void OpenContactUs()
    {
        WebViewManager.Instance.Open(WebViewIds.ContactUs, null);
    }

    /// <summary>Signs in (ApiRequest.Login creates the account when there is no key yet), then
    /// goes to the first tutorial quest once, afterwards to the update download.</summary>
    private void LoginAndGotoNextScene()
    {
        ApiRequest.Login(() =>
        {
            SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.StopTitle);
            if (!AccountTutorialUtil.IsPassedState(AccountTutorialUtil.TutorialState.ShowQuestTutorial))
            {
                AccountTutorialUtil.SaveStatus(AccountTutorialUtil.TutorialState.ShowQuestTutorial);
                var param = QuestSceneCtrl.CreateParams(0, 0, DifficultyCode.normal, null, 0, null, false, isTutorial: true);
                SceneManager.GotoScene(SceneName.Quest, param);
                return;
            }
            SceneManager.GotoScene(SceneName.Download, DownloadSceneController.CreateParams(DownloadSceneController.ScenePhase.Update));
        });
    }
}
