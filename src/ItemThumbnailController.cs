/*
 * Item thumbnail built on the atlas and depth handling of ItemThumbnailBase. A static Create loads
 * the Middle or Large prefab and fills it from a held item, an item master or nothing. It then
 * offsets depths, hides the star row if asked and attaches the thumbnail to a parent. Held items
 * show their count, while master and empty thumbnails hide it. The stored master drives the image,
 * the stars and the long-press detail toast.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using Daughters;

/// <summary>
/// テクスチャにはRGBAフォーマット32bit圧縮しないを使用する
/// </summary>
public class ItemThumbnailController : ItemThumbnailBase
{
    public static readonly int MaxRarity = 6;

    [SerializeField, ObjectLabel("背景", typeof(UISprite))]
    private UISprite bg;

    [ObjectLabel("レアリティの親オブジェクト", typeof(GameObject))]
    [SerializeField] private GameObject rarityRoot;
    // レアリティのアイコン
    [SerializeField, ObjectLabel("レアリティのアイコン", typeof(UISprite))]
    private UISprite[] rarities = new UISprite[MaxRarity];
    // 個数用
    [SerializeField, ObjectLabel("個数表示用のラベル", typeof(UILabel))]
    private UILabel amountLabel;

    [SerializeField, ObjectLabel("入力制御コンポーネント", typeof(ButtonAction))]
    private ButtonAction buttonAction;

    /// <summary>
    /// Master of the item shown; it is null after SetEmpty, which blocks the long-press detail.
    /// </summary>
    private ItemMaster data;

    // prefab
    private static readonly string ThumbnailPrefabPath = "Default/Prefabs/UI/Common/";
    private static readonly string MiddleThumbnailPrefab = "ItemThumbnailMiddle";
    private static readonly string LargeThumbnailPrefab = "ItemThumbnailLarge";

    // スプライト
    public static readonly string ThumbnailSpriteName = "item_";
    public ItemMaster Data{ get { return data; } }

    private static readonly string DetailViewPrefab = "Default/Prefabs/UI/Common/ItemDetailView";

    // 指定したデータから生成
    /// <summary>
    /// Personから設定
    /// </summary>
    public static ItemThumbnailController Create(PersonItem data, ThumbnailType type, GameObject parent = null, int depth = 1, bool isShowRarity = true)
    {
        ItemThumbnailController thumb = CreateThumbnail(type);

        if( thumb == null )
        {
            return null;
        }

        thumb.SetData( data );
        thumb.SetDepth( depth );

        // The star row starts visible, so only a false flag changes it; SetData never touches
        // rarityRoot.
        if( isShowRarity == false )
        {
            thumb.HideRarity();
        }

        SetParent( parent , thumb.gameObject );

        return thumb;
    }

    /// <summary>
    /// Masterから設定
    /// </summary>
    public static ItemThumbnailController Create(ItemMaster data, ThumbnailType type, GameObject parent = null, int depth = 1, bool isShowRarity = true)
    {
        ItemThumbnailController thumb = CreateThumbnail(type);

        if ( thumb == null )
        {
            return null;
        }

        thumb.SetData( data );
        thumb.SetDepth( depth );

        if ( isShowRarity == false )
        {
            thumb.HideRarity();
        }

        SetParent( parent , thumb.gameObject );

        return thumb;
    }

    /// <summary>
    /// 情報を持たない空のサムネイルを生成
    /// </summary>
    /// <param name="isShowRarity">設定初期状態が表示状態なので引数は反対の意味をもつ</param>
    public static ItemThumbnailController CreateEmpty(ThumbnailType type, GameObject parent = null, int depth = 1, bool isShowRarity = false)
    {
        ItemThumbnailController thumb = CreateThumbnail(type);

        if ( thumb == null )
        {
            return null;
        }

        thumb.SetEmpty();
        thumb.SetDepth( depth );

        // Here the flag defaults to false, so empty thumbnails hide the star row unless the caller
        // asks otherwise.
        if ( isShowRarity == false )
        {
            thumb.HideRarity();
        }

        SetParent( parent , thumb.gameObject );

        return thumb;
    }

    /// <summary>
    /// Shows the held count, so an amount of 3 displays 3.
    /// </summary>
    public void SetData(PersonItem data)
    {
        this.data = data.MasterData;
        SetImage();
        SetRarity();
        SetAmount( data.amount );
        ShowLabel();
    }

    /// <summary>
    /// masterのサムネイルです、masterから引数の指定したタイプのサムネイルを生成する
    /// </summary>
    public void SetData(ItemMaster master)
    {
        this.data = master;
        SetImage();
        SetRarity();
        // Master thumbnails carry no count, so the label is reset to 0 and hidden.
        SetAmount( 0 );
        HideLabel();
    }

    public void SetEmpty()
    {
        this.data = null;
        // Clearing the atlas and sprite name leaves the image blank; the stars are hidden one by
        // one while rarityRoot keeps its state.
        thumbnail.atlas = null;
        thumbnail.spriteName = string.Empty;
        ClearRarity();
        SetAmount( 0 );
        HideLabel();
    }

    public void SetAmount(int amount)
    {
        // The text is written even while the label is hidden, so a later ShowLabel displays this
        // value.
        amountLabel.text = amount.ToString();
    }

    public void HideLabel()
    {
        amountLabel.gameObject.SetActive( false );
    }

    public void ShowLabel()
    {
        amountLabel.gameObject.SetActive( true );
    }

    public void SetColor(ColorType type)
    {
        switch (type)
        {
            case ColorType.Normal:
                SetColor(Color.white);
                break;
            case ColorType.Grayout:
                SetColor(GrayoutColor);
                break;
        }
    }

    public void HideRarity()
    {
        rarityRoot.SetActive( false );
    }

    public void ShowRarity()
    {
        rarityRoot.SetActive( true );
    }

    /// <summary>
    /// 長押ししてアイテム詳細画面を開けるようにする
    /// </summary>
    public void EnableShowDetail()
    {
        // The null check lets a prefab without a ButtonAction ignore the call.
        if( buttonAction != null )
        {
            buttonAction.Enabled = true;
        }
    }

    public void DisableShowDetail()
    {
        if( buttonAction != null )
        {
            buttonAction.Enabled = false;
        }
    }

    public void OnLongPress()
    {
        // チュートリアル中は開かない
        if( TutorialController.Instance.IsStartedTutorial ) {
            return;
        }

        // データ入ってなければだめ
        if( data == null )
        {
            return;
        }

        // The lambda reads the data field when Toast runs it, so it sees whichever item is stored
        // at that moment.
        Toast.Open( DetailViewPrefab , ( instance ) => {
            ItemDetailController detail = instance.GetComponent<ItemDetailController>();
            detail.Init( data );
        });
    }

    private static ItemThumbnailController CreateThumbnail(ThumbnailType type)
    {
        string path = ThumbnailPrefabPath;


        // Only Middle and Large exist; any other value leaves only the folder path.
        switch( type ) {
        case ThumbnailType.Middle:
            path += MiddleThumbnailPrefab;
            break;
        case ThumbnailType.Large:
            path += LargeThumbnailPrefab;
            break;
        }

        GameObject prefab = Unity.LoadPrefab( path );

        if( prefab == null ) {
            return null;
        }

        return prefab.GetComponent<ItemThumbnailController>();
    }

    private static void SetParent( GameObject parent , GameObject thumbnail )
    {
        // 親がいれば付けておく
        if( parent != null ) {
            Unity.AddChild( parent , thumbnail );

            // Attachした場合はdepth合わせを行う必要あり
            UIWidget widget = thumbnail.GetComponent<UIWidget>();

            if( widget != null ) {
                widget.ParentHasChanged();
            }
        }
    }

    /// <summary>
    /// Rarity 4 shows slots 0 to 3 and hides 4 and 5; without data the stars keep their previous
    /// state.
    /// </summary>
    private void SetRarity()
    {
        if (data == null)
        {
            return;
        }

        if (rarities[0] == null) {
            return;
        }

        for (int i = 0; i < MaxRarity; ++i)
        {
            if (i < data.rarity)
            {
                rarities[i].gameObject.SetActive(true);
            } else {
                rarities[i].gameObject.SetActive( false );
            }
        }
    }

    private void ClearRarity()
    {
        if( rarities[ 0 ] == null ) {
            return;
        }

        for( int i = 0; i < MaxRarity; ++i ) {
            rarities[ i ].gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Applies one color to the image, background, count label and all six stars; rarityRoot itself
    /// is left alone.
    /// </summary>
    private void SetColor(Color color)
    {
        if (thumbnail != null)
        {
            thumbnail.color = color;
        }

        if (bg != null)
        {
            bg.color = color;
        }

        if (amountLabel != null)
        {
            amountLabel.color = color;
        }

        if (rarities[0] == null) {
            return;
        }

        for (int i = 0; i < MaxRarity; ++i)
        {
            rarities[i].color = color;
        }
    }

    private void SetImage()
    {
        if (data == null)
        {
            return;
        }

        // The master's thumbnail field names the atlas, and id 105 gives the sprite item_105.
        LoadAtlas( data.thumbnail );
        SetSprite( ThumbnailSpriteName + data.id );
    }
}
