/*
 * A lighter character thumbnail built from character and job ids instead of held data. Create
 * loads the Middle or Large prefab chosen by ItemThumbnailBase.ThumbnailType. It looks up the
 * character model and job model masters by id, passes them to the base Init and hides the star
 * row, then offsets depths and attaches the thumbnail to a parent. Stars appear only after a
 * caller passes a rarity to SetRarity and calls ShowRarity.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

public class SimpleCharacterThumbnailController : CharacterThumbnailBase
{
  protected static readonly int MaxRarity = 6;                    // 星の最大数

  [SerializeField, ObjectLabel("背景", typeof(UISprite))]
  private UISprite bg;

  [ObjectLabel("入力制御コンポーネント", typeof(ButtonAction))]
  [SerializeField] private ButtonAction buttonAction;

  // レアリティ
  [SerializeField, ObjectLabel("レアリティの親オブジェクト", typeof(GameObject))]
  private GameObject rarityRoot;                      // レアリティの親
  [SerializeField, ObjectLabel("レアリティのアイコン", typeof(UISprite))]
  protected UISprite[] rarities = new UISprite[MaxRarity];             // レアリティの星

  // サムネイルのPrefabのパス
  private static readonly string ThumbnailLargePrefabPath = "Default/Prefabs/UI/Common/SimpleCharacterThumbnailLarge";
  private static readonly string ThumbnailMiddlePrefabPath = "Default/Prefabs/UI/Common/SimpleCharacterThumbnailMiddle";

  private UIWidget[] widgets;

  /// <summary>
  /// データ設定
  /// </summary>
  public static SimpleCharacterThumbnailController Create( int characterId, int jobId, bool preRegistration, ItemThumbnailBase.ThumbnailType type, GameObject parent = null, int depth = 1 ) {
    SimpleCharacterThumbnailController thumb = CreateThumbnail( type );

    if ( thumb == null ) {
      return null;
    }

    thumb.SetData( characterId, jobId, preRegistration );
    thumb.SetDepth( depth );

    SetParent( parent, thumb.gameObject );

    return thumb;
  }

  /// <summary>
  /// 必要な情報を一度にセットする
  /// </summary>
  public void SetData( int characterId, int jobId, bool preRegistration) {
    // Every call hides rarityRoot again through Init.
    Init( characterId, jobId, preRegistration );
  }

  /// <summary>
  /// 深度を設定します。
  /// </summary>
  public void SetDepth( int depth ) {
    if ( widgets == null ) {
      return;
    }

    foreach ( UIWidget widget in widgets ) {
      widget.depth = widget.depth + depth;
    }
  }

  /// <summary>
  /// レアリティセット
  /// </summary>
  public void SetRarity( int rarity ) {
    // The rarity comes from the caller, not from a master; a value of 2 shows slots 0 and 1.
    if ( rarities[ 0 ] == null ) {
      return;
    }

    for ( int i = 0; i < MaxRarity; ++i ) {
      if ( i < rarity ) {
        rarities[ i ].gameObject.SetActive( true );
      } else {
        rarities[ i ].gameObject.SetActive( false );
      }
    }
  }

  public void HideRarity() {
    // The null check lets prefabs without a star row ignore the call.
    if ( rarityRoot == null ) {
      return;
    }
    rarityRoot.SetActive( false );
  }

  public void ShowRarity() {
    if ( rarityRoot == null ) {
      return;
    }
    rarityRoot.SetActive( true );
  }

  protected void Init( int characterId , int jobId , bool preRegistration ) {

    CharacterModelMaster characterMaster;
    JobModelMaster jobMaster;

    // Both connections are disposed as soon as the two lookups finish, before the base Init runs.
    using ( CharacterMasterConnection characterConnection = new CharacterMasterConnection() ) {
      using ( JobModelMasterConnection jobConnection = new JobModelMasterConnection() ) {
        // Takes the character model from the character master found by id.
        characterMaster = characterConnection.GetById( characterId ).CharacterModel;
        jobMaster = jobConnection.GetById( jobId );
      }
    }

    Init( characterMaster , jobMaster , preRegistration );

    // Stars start hidden for each new set of data.
    HideRarity();
  }

  private static void SetParent( GameObject parent, GameObject thumbnail ) {
    // 親がいれば付けておく
    if ( parent != null ) {
      Unity.AddChild( parent, thumbnail );

      // Attachした場合はdepth合わせを行う必要あり
      UIWidget widget = thumbnail.GetComponent<UIWidget>();

      if ( widget != null ) {
        widget.ParentHasChanged();
      }
    }
  }

  private static SimpleCharacterThumbnailController CreateThumbnail( ItemThumbnailBase.ThumbnailType type ) {

    // The path stays empty if the type is neither Middle nor Large.
    string path = string.Empty;

    switch ( type ) {
      case ItemThumbnailBase.ThumbnailType.Middle:
        path = ThumbnailMiddlePrefabPath;
        break;
      case ItemThumbnailBase.ThumbnailType.Large:
        path = ThumbnailLargePrefabPath;
        break;
    }

    GameObject prefab = Unity.LoadPrefab( path );

    if ( prefab == null ) {
      return null;
    }

    return prefab.GetComponent<SimpleCharacterThumbnailController>();
  }

  void Awake() {
    // Caches widgets the same way the other thumbnails do, so children inactive at Awake are left
    // out.
    widgets = GetComponentsInChildren<UIWidget>();
  }
}
