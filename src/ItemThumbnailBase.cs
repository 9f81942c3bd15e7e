/*
 * Base for item-style thumbnails. It points a single sprite at an atlas, taken from
 * ThumbnailAtlasManager or loaded from a bundle and cached on a miss, then sets the sprite name.
 * It also offsets the depths of the widgets cached in Awake.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Daughters;

/// <summary>
/// テクスチャにはRGBAフォーマット32bit圧縮しないを使用する
/// </summary>
public class ItemThumbnailBase : MonoBehaviour
{
    [SerializeField, ObjectLabel("サムネイル", typeof(UISprite))]
    protected UISprite thumbnail;

    private static readonly string ResourcesPath = "Default/Atlas/";
    protected static readonly Color GrayoutColor = new Color( 0.454f , 0.454f , 0.454f );

    protected UIWidget[] widgets;

    public enum ThumbnailType {
        Middle,
        Large,
    }

    public enum ColorType {
        Normal,
        Grayout,
    }

    #region Public Function

    /// <summary>
    /// Atlas変更
    /// masterのthumbnailを指定し差し替える
    /// masterのratioは無視
    /// </summary>
    public void LoadAtlas(string atlasName)
    {
        if( thumbnail == null )
        {
            return;
        }

        // A null or empty name keeps the current atlas.
        if ( atlasName != null && atlasName != string.Empty )
        {
            ThumbnailAtlasManager manager = ThumbnailAtlasManager.Instance;
            UIAtlas atlas = manager.Get( atlasName );

            // On a cache miss the atlas is loaded once and stored, so later calls with the same
            // name reuse it for as long as the manager instance lives.
            if ( atlas == null )
            {
                GameObject atalasGameObject = AtlasLoader.Load(ResourceFormat.Bundle, atlasName, LifeTimeEnum.OnLevelChange, CategoryEnum.Atlas, null, null);

                atlas = atalasGameObject.GetComponent<UIAtlas>();

                manager.Set( atlasName , atlas );
            }

            if( atlas != null ) {
                thumbnail.atlas = atlas;
            }
        }
    }

    /// <summary>
    /// Spriteを指定
    /// </summary>
    public void SetSprite(string spriteName)
    {
        // The name is resolved against whichever atlas is set, so LoadAtlas has to run first, as
        // SetImage does.
        if ( thumbnail != null )
        {
            thumbnail.spriteName = spriteName;  // スプライトは指定できる
        }
    }

    // 下層すべての深さ調整（変える値なので引数をdepthに）
    public void SetDepth( int depth )
    {
        if( widgets == null )
        {
            return;
        }
        
        foreach( UIWidget widget in widgets )
        {
            // The offset is additive, so repeated calls accumulate.
            widget.depth = widget.depth + depth;
        }
    }

    #endregion

    void Awake()
    {
        // Caches the active widgets, this one included; until Awake runs, SetDepth does nothing.
        widgets = GetComponentsInChildren<UIWidget>();
    }
}
