using Jackpot;

/// <summary>
/// チャットワード編集で使用するビューモデルクラス
/// </summary>
public class ChatCustomizeViewModel
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ChatCustomizeViewModel()
    {
        // Both lists start empty and are filled by the command's Init.
        this.SelectedWord = new BindableList<string>();
        this.WordSelectList = new BindableList<bool>();
        // Starts as true so that the first switch to custom counts as a change.
        this.IsShowFavorite = new BindableObject<bool>(true);
    }

    /// <summary>
    /// 選択結果
    /// </summary>
    public BindableList<string> SelectedWord { get; private set; }

    /// <summary>
    /// ワードリストの選択状態のリスト
    /// </summary>
    public BindableList<bool> WordSelectList { get; private set; }

    /// <summary>
    /// カスタム画面(false)かお気に入り画面(true)か
    /// </summary>
    public BindableObject<bool> IsShowFavorite { get; private set; }
}
