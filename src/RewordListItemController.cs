/*
 * Fills one reward row with a thumbnail under iconContainer, a detail text, a reward name, and
 * either star and clear markers or none. The three Init overloads differ in where the thumbnail
 * and text come from and in whether stars are shown. Every overload except the star one sets the
 * star container's right offset, directly or through HideStarIcon.
 */
using UnityEngine;

public class RewordListItemController : MonoBehaviour
{
    /// <summary>
    /// Default right anchor offset of starContainer.
    /// </summary>
    protected const int ContentLeftMargin = 2;

    /// <summary>
    /// 星アイコン
    /// </summary>
    [ObjectLabelAttribute("星アイコン", typeof(GameObject))]
    [SerializeField]
    protected GameObject starIcon;
    /// <summary>
    /// からの星アイコン
    /// </summary>
    [ObjectLabelAttribute("からの星アイコン", typeof(GameObject))]
    [SerializeField]
    protected GameObject starEmpty;
    /// <summary>
    /// Clear表示画像
    /// </summary>
    [SerializeField]
    [ObjectLabelAttribute("Clear表示画像", typeof(GameObject))]
    protected GameObject clearTextIcon;
    /// <summary>
    /// 星アイコンを配置するコンテナ
    /// </summary>
    [SerializeField]
    [ObjectLabelAttribute("星アイコンを配置するコンテナ", typeof(UIWidget))]
    protected UIWidget starContainer;
    /// <summary>
    /// アイテムを配置するコンテナ
    /// </summary>
    [SerializeField]
    [ObjectLabelAttribute("アイテムを配置するコンテナ", typeof(GameObject))]
    protected GameObject iconContainer;
    /// <summary>
    /// ミッションの説明テキスト
    /// </summary>
    [ObjectLabelAttribute("ミッションの説明テキスト", typeof(UILabel))]
    [SerializeField]
    protected UILabel detailText;
    /// <summary>
    /// 報酬のテキスト
    /// </summary>
    [ObjectLabelAttribute("報酬のテキスト", typeof(UILabel))]
    [SerializeField]
    protected UILabel rewordName;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="content">報酬アイテム</param>
    /// <param name="isClear">クリアしているかどうかのフラグ</param>
    /// <param name="thumbnailSize">サムネイルサイズ</param>
    /// <param name="key">詳細テキストのキー</param>
    /// <param name="args">詳細テキストに埋め込む文字列</param>
    public void Init(Peldaria.IncentiveContent content, bool isClear, ItemThumbnailBase.ThumbnailType thumbnailSize, string key, params object[] args)
    {
        HideStarIcon();
        // The thumbnail is built at the requested size and gets a UIDragScrollView, because the
        // second argument is true.
        SetThumbnail(Jalvezo.Utils.Unity.LoadThumbnail(content, thumbnailSize, null, 10, true), true);
        // The detail text is localized from key, with args filled into it.
        SetDetailText(Peldaria.Localizer.Translate(key, args));
        // Example: a title Potion with amount 3 gives "Potion × 3".
        SetRewardName(content.Master.Title + " × " + content.ContentAmount);
        SetContentLeftMargin(ContentLeftMargin);
        // Must come after HideStarIcon, which hid this marker, so the clear state comes only from
        // isClear.
        clearTextIcon.SetActive(isClear);
    }

    /// <summary>
    /// 初期化処理(横スクロール用)
    /// </summary>
    /// <param name="content">アイテム情報</param>
    /// <param name="isClear">クリアされているかのフラグ</param>
    /// <param name="achievement">詳細テキスト</param>
    public void Init(Peldaria.IncentiveContent content, string achievement, bool isClear = true)
    {
        // Shows either the filled star with the clear marker or the empty star; the margin is left
        // as it is.
        ShowStarIcon(isClear);
        // Always Middle size, with no drag forwarding to a scroll view.
        SetThumbnail(Jalvezo.Utils.Unity.LoadThumbnail(content, ItemThumbnailBase.ThumbnailType.Middle, null, 10, true), false);
        SetDetailText(achievement);
        SetRewardName(content.Master.Title + " × " + content.ContentAmount);
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="thumbnail">サムネイル</param>
    /// <param name="detailText">詳細テキスト</param>
    /// <param name="name">報酬の名前</param>
    /// <param name="isInScrollView">スクロールビュー内の要素であるかのフラグ</param>
    /// <param name="margin">要素間の余白</param>
    public void Init(GameObject thumbnail, string detailText, string name, bool isInScrollView = false, int margin = ContentLeftMargin)
    {
        // Runs before SetContentLeftMargin, so the given margin replaces the default that
        // HideStarIcon writes.
        HideStarIcon();
        SetThumbnail(thumbnail, isInScrollView);
        SetDetailText(detailText);
        SetRewardName(name);
        SetContentLeftMargin(margin);
    }

    /// <summary>
    /// 星アイコンを表示する
    /// </summary>
    /// <param name="isClear">クリアしているかどうかのフラグ</param>
    public void ShowStarIcon(bool isClear)
    {
        // Exactly one of the filled and empty stars is visible, and the clear marker follows the
        // filled star.
        starIcon.SetActive(isClear);
        clearTextIcon.SetActive(isClear);
        starEmpty.SetActive(!isClear);
    }

    /// <summary>
    /// 星アイコンを非表示にする
    /// </summary>
    public void HideStarIcon()
    {
        starIcon.SetActive(false);
        clearTextIcon.SetActive(false);
        starEmpty.SetActive(false);
        SetContentLeftMargin(ContentLeftMargin);
    }

    /// <summary>
    /// コンテナと詳細テキストの間に余白を設定する
    /// </summary>
    /// <param name="margin">余白</param>
    public void SetContentLeftMargin(int margin = ContentLeftMargin)
    {
        // Example: margin 2 sets the container's right edge 2 pixels from its anchor target.
        starContainer.rightAnchor.absolute = margin;
    }

    /// <summary>
    /// 報酬のサムネイルを設定する
    /// </summary>
    /// <param name="thumbnail">サムネイル</param>
    /// <param name="isInScrollView">スクロールビュー内の要素であるかのフラグ</param>
    public void SetThumbnail(GameObject thumbnail, bool isInScrollView = false)
    {
        // Each call adds another thumbnail; nothing here removes earlier ones.
        Jalvezo.Utils.Unity.AddChild(iconContainer, thumbnail);
        // The thumbnail takes this row's layer.
        Jalvezo.Utils.Unity.SetLayer(thumbnail.transform, gameObject.layer);

        // ONスクロールビューを使用している場合は
        // 子コンポーネントにも伝搬するように適応
        if (isInScrollView)
        {
            // UIDragScrollView forwards drags on the thumbnail to the enclosing UIScrollView, so
            // the list still scrolls when a drag starts on it.
            var scrollView = thumbnail.AddComponent<UIDragScrollView>();
        }

        // サイズを正しく取得できるようにサイズ再計算
        // 呼び出し
        UIWidget widget = thumbnail.GetComponent<UIWidget>();
        // Only the thumbnail root's widget is notified, and a thumbnail without one skips this
        // step.
        if (widget != null) widget.ParentHasChanged();
    }

    /// <summary>
    /// 詳細テキストを設定する
    /// </summary>
    /// <param name="text">テキスト</param>
    public void SetDetailText(string text)
    {
        detailText.text = text;
    }

    /// <summary>
    /// 報酬の名前を設定する
    /// </summary>
    /// <param name="name">名前</param>
    public void SetRewardName(string name)
    {
        rewordName.text = name;
    }
}
