/*
 * Turns actions on the chat word customize screen into changes in the shared ChatCustomizeData
 * singleton and mirrors the results into the view model. Each action reads or updates the data for
 * the tab that IsShowFavorite names. It then rewrites WordSelectList and SelectedWord from that
 * data, so views bound to the view model follow along. The view model passed to the constructor
 * must exist before Init, which loads the custom tab.
 */
using Jalvezo.Common;
/// <summary>
/// チャットカスタマイズのシーンの処理を担当
/// </summary>
public class ChatCustomizeCommand
{
    /// <summary>
    /// ViewModel
    /// </summary>
    private ChatCustomizeViewModel viewModel;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="viewModel">ViewModal</param>
    public ChatCustomizeCommand(ChatCustomizeViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        ChangeTab(false);
    }

    /// <summary>
    /// タブを変更
    /// </summary>
    /// <param name="isSelectFavorite">falseの時はカスタム,trueの時はお気に入りを選択</param>
    public void ChangeTab(bool isSelectFavorite)
    {
        // Asking for the tab already shown does nothing. The view model starts with IsShowFavorite
        // true, so the ChangeTab(false) call made by Init gets past this check and fills both
        // lists the first time.
        if (this.viewModel.IsShowFavorite.Value == isSelectFavorite)
        {
            return;
        }
        this.viewModel.IsShowFavorite.Value = isSelectFavorite;
        if (isSelectFavorite)
        {
            this.viewModel.WordSelectList.Edit(ChatCustomizeData.Instance.GetSelectStatusFavorite());
            this.viewModel.SelectedWord.Edit( ChatCustomizeData.Instance.GetSelectedFavoriteWord());
        }
        else
        {
            this.viewModel.WordSelectList.Edit( ChatCustomizeData.Instance.GetSelectStatusCustom());
            this.viewModel.SelectedWord.Edit( ChatCustomizeData.Instance.GetSelectedCustomWord());
        }
    }

    /// <summary>
    /// 選択状態を更新する
    /// </summary>
    /// <param name="index">更新するインデックス</param>
    /// <param name="key">ワードを示すキー</param>
    /// <param name="isSelect">選択状態</param>
    public void UpdateSelectStatus(int index, string key, bool isSelect)
    {
        // result is true only when the data layer accepted the change. An unknown key, an
        // unchanged state, a full selection on select or an empty one on unselect all give false.
        bool result = false;
        if (this.viewModel.IsShowFavorite.Value)
        {
            result = ChatCustomizeData.Instance.UpdateSelectStatusFavorite(key, isSelect);
        }
        else
        {
            result = ChatCustomizeData.Instance.UpdateSelectStatusCustom(key, isSelect);
        }

        var se = isSelect ? SoundEvents.Se.Common.PlayYes : SoundEvents.Se.Common.PlayNo;
        if (result)
        {
            // Only the touched row is written back. SelectedWord is rebuilt in full because its
            // order and empty-string padding come from the data layer.
            this.viewModel.WordSelectList[index] = isSelect;
            if (this.viewModel.IsShowFavorite.Value)
            {
                this.viewModel.SelectedWord.Edit(ChatCustomizeData.Instance.GetSelectedFavoriteWord());
            }
            else
            {
                this.viewModel.SelectedWord.Edit(ChatCustomizeData.Instance.GetSelectedCustomWord());
            }
        }
        else
        {
            // A rejected change always plays the No sound, even for a select attempt. For example,
            // an eleventh pick when the limit is 10 gets the No sound.
            se = SoundEvents.Se.Common.PlayNo;
        }
        SoundManager.Instance.PostEvent(se);
    }

    /// <summary>
    /// 選択状態をクリアをする
    /// </summary>
    public void ResetSelect()
    {
        // Clearing acts only on the visible tab. Both lists are then reloaded because every row
        // may have changed.
        if (this.viewModel.IsShowFavorite.Value)
        {
            ChatCustomizeData.Instance.ClearSelectFavoriteWord();
            this.viewModel.WordSelectList.Edit(ChatCustomizeData.Instance.GetSelectStatusFavorite());
            this.viewModel.SelectedWord.Edit(ChatCustomizeData.Instance.GetSelectedFavoriteWord());
        }
        else
        {
            ChatCustomizeData.Instance.ClearSelectCustomWord();
            this.viewModel.WordSelectList.Edit(ChatCustomizeData.Instance.GetSelectStatusCustom());
            this.viewModel.SelectedWord.Edit(ChatCustomizeData.Instance.GetSelectedCustomWord());
        }
    }

    /// <summary>
    /// チャットワード編集のシーンを閉じる
    /// </summary>
    public void CloseScene()
    {
        SceneManager.CloseModalScene(null);
    }
}
