/*
 * Shows the current tab in the tab sprites and help text by listening to IsShowFavorite on the
 * view model.
 */
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// チャットワード編集画面のタブの制御クラス
/// </summary>
public class ChatCustomizeTabController : MonoBehaviour
{
    /// <summary>
    /// カスタムタブ
    /// </summary>
    [ObjectLabel("カスタムタブ", typeof(UISprite))] [SerializeField]
    private UISprite customTab;

    /// <summary>
    /// お気に入りタブ
    /// </summary>
    [ObjectLabel("お気にい入りタブ", typeof(UISprite))] [SerializeField]
    private UISprite favoriteTab;

    /// <summary>
    /// 説明メッセージ
    /// </summary>
    [ObjectLabel("説明メッセージ", typeof(UILabel))] [SerializeField]
    private UILabel messageLabel;

    /// <summary>
    /// 選択タブ用スプライト名
    /// </summary>
    private static readonly string SelectedSpriteName = "com_tab_01_on";

    /// <summary>
    /// 非選択タブ用スプライト名
    /// </summary>
    private static readonly string NotSelectSpriteName = "com_tab_01_off";

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="viewModel">ChatCustomizeViewModel</param>
    public void Init(ChatCustomizeViewModel viewModel)
    {
        // The handler runs when the flag changes, so the sprites and message follow each ChangeTab
        // that switches tabs.
        viewModel.IsShowFavorite.Bind(this.OnChangeTab);
    }

    /// <summary>
    /// タブ変更時に呼ばれる処理
    /// </summary>
    private void OnChangeTab(object sender, Jackpot.PropertyChangedEventArgs<bool> e)
    {
        // Exactly one tab gets the selected sprite. false marks the custom tab and shows the
        // custom message, while true marks the favorite tab and shows the favorite message.
        this.customTab.spriteName = !e.NewValue ? SelectedSpriteName : NotSelectSpriteName;
        this.favoriteTab.spriteName = e.NewValue ? SelectedSpriteName : NotSelectSpriteName;
        this.messageLabel.text = Peldaria.Localizer.Translate(!e.NewValue
            ? DictionaryKeys.ChatCustomize.CustomMessage
            : DictionaryKeys.ChatCustomize.FavoriteMessage);
    }
}
