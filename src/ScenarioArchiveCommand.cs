/*
 * Holds the navigation logic of the scenario archive: each method writes the shared
 * ScenarioArchiveViewModel and starts the slide-in of the page that becomes current. The scene
 * controller binds to ViewState and TitleText to activate a page and update the title, and the
 * list view binds to GroupId to fill its list, so writing these values is what drives the screen.
 * The flow goes from FirstSelect to CategorySelect via SetCategory and to ScenarioSelect via
 * SetGroup, and BackStatus walks it in reverse.
 */
using Peldaria;
using Jalvezo.Common;

public class ScenarioArchiveCommand
{
    private ScenarioArchiveViewModel viewModel;
    private ScenarioArchiveFirstViewController firstViewController;
    private ScenarioArchiveCategoryViewController categoryViewController;
    private ScenarioArchiveListViewController listViewController;
    
    // 初期状態
    public ScenarioArchiveCommand(ScenarioArchiveViewModel viewModel, ScenarioArchiveFirstViewController firstViewController, ScenarioArchiveCategoryViewController categoryViewController, ScenarioArchiveListViewController listViewController)
    {
        this.viewModel = viewModel;
        this.firstViewController = firstViewController;
        this.categoryViewController = categoryViewController;
        this.listViewController = listViewController;
    }

    /// <summary>
    /// デフォルト状態にする処理
    /// </summary>
    public void SetDefault()
    {
        // Used at scene start; it sets FirstSelect and the archive title but leaves GroupId and
        // ScenarioCategory untouched.
        viewModel.ViewState.Value = ScenarioArchiveSceneController.ViewState.FirstSelect;
        viewModel.TitleText.Value = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.ScenarioArchive.Title);
    }

    /// <summary>
    /// 戻るボタンの処理
    /// </summary>
    public void BackStatus()
    {
        // Back is ignored while the current page's slide-in is still running (IsEnable false), and
        // in the None state nothing happens.
        switch (viewModel.ViewState.Value)
        {
            case ScenarioArchiveSceneController.ViewState.FirstSelect:
                SceneManager.GotoSceneWithMenuSet(SceneName.Menu);
                break;
            case ScenarioArchiveSceneController.ViewState.CategorySelect:
                if(categoryViewController.IsEnable == true)
                {
                    viewModel.ViewState.Value = ScenarioArchiveSceneController.ViewState.FirstSelect;
                    viewModel.TitleText.Value = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.ScenarioArchive.Title);
                    firstViewController.SlideIn();
                    // Resetting GroupId to 0 makes the list view's SelectGroup return without
                    // rebuilding the list.
                    viewModel.GroupId.Value = 0;
                }
                break;
            case ScenarioArchiveSceneController.ViewState.ScenarioSelect:
                if (listViewController.IsEnable == true)
                {
                    // Going back to CategorySelect keeps the category title that SetCategory
                    // wrote.
                    viewModel.ViewState.Value = ScenarioArchiveSceneController.ViewState.CategorySelect;
                    categoryViewController.SlideIn();
                }
                break;
        }
    }
    /// <summary>
    /// カテゴリ種別の設定
    /// </summary>
    /// <param name="category"></param>
    public void SetCategory(ScenarioArchiveCategoryViewController.CategoryType category)
    {
        // The state is written first, so the category page is activated and its position reset
        // before its slide-in starts; a None category leaves the title as it was.
        viewModel.ViewState.Value = ScenarioArchiveSceneController.ViewState.CategorySelect;
        switch(category)
        {
            case ScenarioArchiveCategoryViewController.CategoryType.Main:
                viewModel.TitleText.Value = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.ScenarioArchive.MainScenario);
                break;
            case ScenarioArchiveCategoryViewController.CategoryType.Sub:
                viewModel.TitleText.Value = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.ScenarioArchive.SubScenario);
                break;
            case ScenarioArchiveCategoryViewController.CategoryType.Event:
                viewModel.TitleText.Value = Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.ScenarioArchive.EventScenario);
                break;
        }
        viewModel.ScenarioCategory.Value = category;
        categoryViewController.SlideIn();
    }
    /// <summary>
    /// エリアIDの選択
    /// </summary>
    /// <param name="id"></param>
    public void SetGroup(int id)
    {
        // GroupId is written before ViewState, so the list view's binding fills the list for the
        // new group before the list page is activated and its position reset.
        viewModel.GroupId.Value = id;
        viewModel.ViewState.Value = ScenarioArchiveSceneController.ViewState.ScenarioSelect;
        listViewController.SlideIn();
    }
    /// <summary>
    /// シナリオ再生
    /// </summary>
    /// <param name="master"></param>
    public void PlayScenario(ScenarioMaster master)
    {
        SceneManager.OpenModalScene(SceneName.Scenario, ScenarioSceneController.Create(master.filename,master.label, master.trigger));
        // The BGM stopped here is started again by the scene controller's OnResumeModal when the
        // modal scene returns.
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopAllFadeOut);
    }
}
