using Jackpot;

/// <summary>
/// 表示で参照する値の管理クラス
/// </summary>
public class ScenarioArchiveViewModel {

    /// <summary>
    /// 現在の画面状態を示す
    /// </summary>
    public BindableObject<ScenarioArchiveSceneController.ViewState> ViewState { get; private set; }
    /// <summary>
    /// タイトル
    /// </summary>
    public BindableObject<string> TitleText { get; private set; }
    /// <summary>
    /// グループIDの受け渡し
    /// </summary>
    public BindableObject<int> GroupId { get; private set; }
    /// <summary>
    /// カテゴリ種別
    /// </summary>
    public BindableObject<ScenarioArchiveCategoryViewController.CategoryType> ScenarioCategory { get; private set; }
    
    /// <summary>
    /// 初期化
    /// </summary>
    public ScenarioArchiveViewModel()
    {
        // Starting at None makes the first FirstSelect assignment count as a change, so the
        // binding fires.
        ViewState = new BindableObject<ScenarioArchiveSceneController.ViewState>(ScenarioArchiveSceneController.ViewState.None);
        TitleText = new BindableObject<string>(string.Empty);
        // 0 is the "no group" sentinel checked in SelectGroup.
        GroupId = new BindableObject<int>(0);
        // Category None has no title case in SetCategory.
        ScenarioCategory = new BindableObject<ScenarioArchiveCategoryViewController.CategoryType>(ScenarioArchiveCategoryViewController.CategoryType.None);
    }
}
