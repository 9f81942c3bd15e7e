/*
 * Receives the selection screen's UI events and forwards each one to
 * AccessoryCompositionSelectCommand. Init must run before any event, because every handler uses
 * the stored command. Init also registers OnListSlide with the page controller.
 */
using Jackpot;
using UnityEngine;

/// <summary>
/// AccessoryCompositionSelect ViewComponent
/// </summary>
public class AccessoryCompositionSelectView : MonoBehaviour
{
    /// <summary>ページの管理コンポーネント</summary>
    [SerializeField, ObjectLabel("ページングの制御コンポーネント", typeof(ItemListPageController))]
    protected ItemListPageController pageController;

    /// <summary>command</summary>
    private AccessoryCompositionSelectCommand command;

    /// <summary>数値の初期化</summary>
    /// <param name="command">生成されたコマンド</param>
    public void Init(AccessoryCompositionSelectCommand command)
    {
        this.command = command;
        this.pageController.SetPageChangeEvent(OnListSlide);
    }

    /// <summary>リストのスライド時コールバック</summary>
    /// <param name="nextPageNum">現在のPageNum</param>
    public void OnListSlide(int nextPageNum)
    {
        // The page number is passed on unchanged; UpdateListItem treats it as 1-based.
        command.UpdateListItem (nextPageNum);
    }

    /// <summary>リストのアイテムをクリック時コールバック</summary>
    /// <param name="accessory">アクセサリの情報</param>
    public void OnClickListItem(BaseAccessoryListController.AccessoryDetail accessory)
    {
        // List taps and base thumbnail taps share the same select, deselect and material logic.
        command.UpdateSelectStatus(accessory);
    }

    /// <summary>ベースアクセサリのサムネイルを左クリック</summary>
    /// <param name="accessory">アクセサリの情報</param>
    public void OnClickBaseAccessory(BaseAccessoryListController.AccessoryDetail accessory)
    {
        command.UpdateSelectStatus(accessory);
    }

    /// <summary>返すボタンのコールバック</summary>
    public void OnClickBack()
    {
        command.CloseSelect();
    }

    /// <summary>ソートのボタンコールバック</summary>
    public void OnClickSort()
    {
        command.OpenSortDialog();
    }
}
