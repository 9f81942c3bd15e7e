/*
 * Fills the scenario list for the group chosen in the archive. Init binds the view model's GroupId
 * to SelectGroup, which uses the current category to pick the area masters and scenarios, sets the
 * group title and passes the matching ScenarioMaster entries to SetItems. SetItems hides the list,
 * then hands each entry to an inactive item, whose click comes back through OnClickItem to the
 * view's OnClickScenario.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peldaria;

/// <summary>
/// シナリオ一覧(カテゴリ別とグループ別用)
/// </summary>
public class ScenarioArchiveListViewController : ScenarioArchiveListViewBaseController
{
    [SerializeField]
    [ObjectLabel("グループタイトル", typeof(UILabel))]
    private UILabel groupTitle;

    /// <summary>
    /// リストアイテムのプレハブのパス
    /// </summary>
    protected static readonly string ListItemPrefabPath = "Default/Prefabs/UI/ScenarioArchive/ScenarioListItem";
        
    /// <summary>
    /// This hides the base Init with new, so it runs only when called through this type, as the
    /// scene controller does; the base setup runs before GroupId is bound.
    /// </summary>
    public new void Init(ScenarioArchiveView view,ScenarioArchiveViewModel viewModel)
    {
        base.Init(view, viewModel);
        // 変更イベントの設定
        viewModel.GroupId.Bind(this.SelectGroup);
    }
    
    // アイテムがクリックされた時の反応
    protected override void OnClickItem(object data)
    {
        // Clicks made during a slide-in transition are ignored.
        if (IsEnable == false) return;
        // 一覧で生成する際にオブジェクトをシナリオクラスのマスタ情報受け渡してある
        ScenarioMaster master = data as ScenarioMaster;
        view.OnClickScenario(master);
    }
    /// <summary>
    /// アイテム使ってるプレハブ情報読み込み
    /// </summary>
    /// <param name="prefabPath"></param>
    protected override void LoadItem(string prefabPath)
    {
        GameObject prefab = Jalvezo.Utils.Unity.LoadPrefab(prefabPath);
        Jalvezo.Utils.Unity.AddChild(grid.gameObject, prefab);
        items.Add(prefab.GetComponent<ScenarioListItemController>());
    }

    #region プロパティ変更時の処理
    /// <summary>
    /// グループ選択
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SelectGroup(object sender, Jackpot.PropertyChangedEventArgs<int> e)
    {
        // 0 is the view model's starting value and the one BackStatus writes when leaving the
        // category page, so it means no group and leaves the list as it is.
        int id = e.NewValue;
        if(id == 0)
        {
            return;
        }
        // Each category looks the id up in its own area master list for the title and filters its
        // own scenario list by area_id; the None category changes nothing.
        switch(viewModel.ScenarioCategory.Value)
        {
            case ScenarioArchiveCategoryViewController.CategoryType.Main:
                QuestAreaMaster mainMaster = ScenarioArchiveData.Instance.MainAreaMasters.Where(m => m.id == id).FirstOrDefault();
                groupTitle.text = mainMaster.Name;
                SetItems(ScenarioArchiveData.Instance.MainScenario.Where(m => m.area_id == id));
                break;
            case ScenarioArchiveCategoryViewController.CategoryType.Sub:
                QuestAreaMaster subMaster = ScenarioArchiveData.Instance.SubAreaMasters.Where(m => m.id == id).FirstOrDefault();
                groupTitle.text = subMaster.Name;
                SetItems(ScenarioArchiveData.Instance.SubScenario.Where(m => m.area_id == id));
                break;
            case ScenarioArchiveCategoryViewController.CategoryType.Event:
                QuestAreaMaster eventMaster = ScenarioArchiveData.Instance.EventMasters.Where(m => m.id == id).FirstOrDefault();
                groupTitle.text = eventMaster.Name;
                SetItems(ScenarioArchiveData.Instance.EventScenario.Where(m => m.area_id == id));
                break;
        }
    }
    /// <summary>
    /// アイテム設定
    /// </summary>
    /// <param name="masters"></param>
    private void SetItems(IEnumerable<ScenarioMaster> masters)
    {
        // リストを寄せた状態からスタート
        Hide();
        // An empty result shows only the none label and skips repositioning.
        if (masters == null || masters.Count() == 0)
        {
            // 該当アイテムが０個の場合は該当なしの表示を出して終了
            noneItemLabel.SetActive(true);
            return;
        }
        noneItemLabel.SetActive(false);
        foreach(ScenarioMaster master in masters)
        {
            SetData(master.Title,master.Subtitle, master);
        }
        grid.Reposition();
        ResetPosition();
    }
    /// <summary>
    /// データ設定
    /// </summary>
    /// <param name="mainText"></param>
    /// <param name="subText"></param>
    /// <param name="data"></param>
    private void SetData(string mainText, string subText, object data)
    {
        // The first inactive item takes the entry, so no more entries are shown than there are
        // loaded items, and an entry that finds no inactive item is not shown.
        foreach (ScenarioListItemBaseController item in items)
        {
            if (item.gameObject.activeSelf == false)
            {
                item.gameObject.SetActive(true);
                ScenarioListItemController li = item as ScenarioListItemController;
                li.Init(mainText,subText, data, this.OnClickItem);
                break;
            }
        }
    }
    #endregion
    private void Awake()
    {
        // Loads the items from ListItemPrefabPath once, when the component wakes.
        LoadItems(ListItemPrefabPath);
    }
}
