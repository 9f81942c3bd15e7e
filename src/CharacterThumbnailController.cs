/*
 * Builds and drives a character thumbnail widget. A static Create loads one of three prefab sizes,
 * fills it from person or master data, shifts its widget depths and attaches it to a parent when
 * one is given. Filling stores the job, passes the data to the base Init, then shows one star per
 * point of job rarity and writes the label chosen by textType. Later calls switch the label text,
 * tint the sprites, toggle stars, icon and label, and let a long press open the character detail
 * scene. SetDepth depends on the widget list cached in Awake.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

public class CharacterThumbnailController : CharacterThumbnailBase
{
 /// <summary>
 /// Length of the star array; a job rarity above this still lights only these six stars.
 /// </summary>
 protected static readonly int MaxRarity = 6;                    // 星の最大数
 protected static readonly string LevelTextHeader = "Lv ";
 
 [SerializeField, ObjectLabel("背景", typeof(UISprite))]
 private UISprite bg;
 
 // レアリティ
 [ObjectLabel("レアリティの親オブジェクト", typeof(GameObject))]
 [SerializeField] private GameObject rarityRoot;                      // レアリティの親
 [SerializeField, ObjectLabel("レアリティのアイコン", typeof(UISprite))]
 protected UISprite[] rarities = new UISprite[MaxRarity];             // レアリティの星
 
 // レベル
 [ObjectLabel("ラベル", typeof(UILabel))]
 [SerializeField] protected UILabel label;
 
 [ObjectLabel("入力制御コンポーネント", typeof(ButtonAction))]
 [SerializeField] private ButtonAction buttonAction;
 
 /// <summary>
 /// Widgets cached by Awake; SetDepth offsets each of them.
 /// </summary>
 private UIWidget[] widgets;
 /// <summary>
 /// Selects what SetText writes; it stays Level until SetTextType changes it.
 /// </summary>
 private TextType textType = TextType.Level;
 
 /// <summary>
 /// OnLongPress also needs this to be non-null before it opens the detail scene.
 /// </summary>
 private Job job = null; // 表示内容の取得に使用
 
 private static readonly Color GrayoutColor = new Color(0.454f , 0.454f , 0.454f);
 
 // prefab
 private static readonly string ThumbnailPrefabPath = "Default/Prefabs/UI/Common/";
 private static readonly string SmallThumbnailPrefab = "CharacterThumbnailSmall";
 private static readonly string MiddleThumbnailPrefab = "CharacterThumbnailMiddle";
 private static readonly string LargeThumbnailPrefab = "CharacterThumbnailLarge";
 
 public enum ThumbnailType {
  Small,
  Middle,
  Large,
 }
 
 public enum ColorType {
  Normal,
  Grayout,
 }
 
 // 全内包用
 public enum TextType
 {
  /// <summary>
  /// SetText hides the label for this value instead of writing any text.
  /// </summary>
  Rarity,         // レアリティ（星の表示）　※使用なし
  Level,          // レベル
  Hp,             // HP
  Attack,         // 攻撃力
  Luck,           // 運
 }

 #region Public Function

 // 更新用（差し替え。既存情報はクリア） //
 public static CharacterThumbnailController Create( PersonCharacter data , ThumbnailType type , GameObject parent = null , bool isCurrentJob = true , int depth = 1 ) {
  // The returned component sits on a new instance of the loaded prefab, so the data, depth and
  // parent below are applied to that instance.
  CharacterThumbnailController thumb = CreateThumbnail( type );

  if( thumb == null ) {
   return null;
  }
  
  thumb.SetData( data , isCurrentJob );
  thumb.SetDepth( depth );
  
  SetParent( parent , thumb.gameObject );
  
  return thumb;
 }
 /// <summary>
 /// Uses the job the caller passes instead of the person's current or initial job, and takes the
 /// pre-registration flag from the person.
 /// </summary>
 public static CharacterThumbnailController Create( PersonCharacter data , Job job , ThumbnailType type , GameObject parent = null , int depth = 1 ) {
  CharacterThumbnailController thumb = CreateThumbnail( type );

  if( thumb == null ) {
   return null;
  }
  
  thumb.SetData( data.master , job , data.pre_registration );
  thumb.SetDepth( depth );
  
  SetParent( parent , thumb.gameObject );
  
  return thumb;
 }
 public static CharacterThumbnailController Create( CharacterMaster character , Job job , bool preRegistration , ThumbnailType type , GameObject parent = null , int depth = 1 ) {
  CharacterThumbnailController thumb = CreateThumbnail( type );

  if( thumb == null ) {
   return null;
  }
  
  thumb.SetData( character , job , preRegistration );
  thumb.SetDepth( depth );
  
  SetParent( parent , thumb.gameObject );
  
  return thumb;
 }

 /// <summary>
 /// データ設定
 /// </summary>
 public void SetData( PersonCharacter data , bool isCurrentJob = true ) {
  // Init must run first, because SetRarity reads jobMaster and SetText reads the job that Init
  // stores.
  Init( data , isCurrentJob );
  SetRarity();
  SetText();
 }
 public void SetData( PersonCharacter data , Job job) {
  Init( data.master , job , data.pre_registration );
  SetRarity();
  SetText();
 }
 public void SetData( CharacterMaster character , Job job , bool preRegistration ) {
  Init( character , job , preRegistration );
  SetRarity();
  SetText();
 }

 // テキスト種類の変更
 public void SetTextType( TextType textType ) {
  // An unchanged type returns early, so the label is neither rewritten nor reshown.
  if( this.textType == textType ) {
   return;
  }
  
  this.textType = textType;
  
  SetText();
 }
 public void ShowText() {
  // Only an inactive label is refreshed here; an active one keeps its current text.
  if( label.gameObject.activeSelf == false ) {
   label.gameObject.SetActive( true );
   SetText();
  }
 }
 /// <summary>
 /// A later SetData turns the label on again, because SetText activates it whenever a job is set.
 /// </summary>
 public void HideText() {
  if( label.gameObject.activeSelf == true ) {
   label.gameObject.SetActive( false );
  }
 }

 /// <summary>
 /// 深度を設定します。
 /// </summary>
 public void SetDepth( int depth ) {
  if( widgets == null ) {
   return;
  }
  
  // The offset is added, not assigned: a widget at depth 3 given depth 1 ends at 4, and a second
  // call adds again.
  foreach( UIWidget widget in widgets ) {
   widget.depth = widget.depth + depth;
  }
 }
 
 public void SetColor( ColorType colorType ) {
  // Any value other than these two leaves every color unchanged.
  switch( colorType ) {
  case ColorType.Normal:
   SetColor( Color.white );
   break;
  case ColorType.Grayout:
   SetColor( GrayoutColor );
   break;
  }
 }
 
 public void HideRarity() {
  rarityRoot.SetActive( false );
 }
 
 public void ShowRarity() {
  rarityRoot.SetActive( true );
 }

 public void HideIcon() {
  jobIcon.gameObject.SetActive( false );
 }

 public void ShowIcon() {
  jobIcon.gameObject.SetActive( true );
 }

 public void EnableShowDetail() {
  buttonAction.Enabled = true;
 }

 public void DisableShowDetail() {
  buttonAction.Enabled = false;
 }

 /// <summary>
 /// Opens the detail scene as a modal for the stored character, job and pre-registration flag,
 /// using the Default detail type.
 /// </summary>
 public void OnLongPress() {
  // チュートリアル中は開かない
  if( TutorialController.Instance.IsStartedTutorial ) {
   return;
  }

  // Init sets both values, so a press before any SetData is ignored.
  if( characterMaster == null || job == null ) {
   return;
  }

  SceneManager.OpenModalScene( SceneName.CharacterDetail , CharacterDetailSceneController.CreateParams(
    characterMaster , job, preRegistration , CharacterDetailSceneController.DetailType.Default ) );
 }

 #endregion

 protected override void Init( PersonCharacter data , bool isCurrentJob = true ) {
  // true takes the person's current job and false its initial job; that choice feeds both the
  // label and the detail scene.
  if( isCurrentJob == true ) {
   job = data.CurrentJob;
  } else {
   job = data.InitialJob;
  }
  
  base.Init( data , isCurrentJob );
 }
 
 protected override void Init( CharacterMaster character , Job job , bool preRegistration ) {
  this.job = job;
  base.Init( character , job , preRegistration );
 }
 
 /// <summary>
 /// ParentHasChanged is called only on a UIWidget on the thumbnail's root object, not on its
 /// children.
 /// </summary>
 private static void SetParent( GameObject parent , GameObject thumbnail ) {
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
 /// Builds the path from the folder plus the size name, so Middle gives
 /// Default/Prefabs/UI/Common/CharacterThumbnailMiddle; an unlisted type leaves only the folder
 /// path.
 /// </summary>
 private static CharacterThumbnailController CreateThumbnail( ThumbnailType type ) {
  string path = ThumbnailPrefabPath;
  
  switch( type ) {
  case ThumbnailType.Small:
   path += SmallThumbnailPrefab;
   break;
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
  
  // This is null when the prefab lacks the component, and the Create methods treat that the same
  // as a missing prefab.
  return prefab.GetComponent<CharacterThumbnailController>();
 }

 /// <summary>
 /// Shows stars up to the job rarity: rarity 3 turns on slots 0 to 2 and hides slots 3 to 5, while
 /// zero or less hides them all.
 /// </summary>
 private void SetRarity() {
  // Only the first slot is checked, so the loop needs all six slots to be assigned.
  if( rarities[ 0 ] == null ) {
   return;
  }

  for( int i = 0; i < MaxRarity; ++i ) {
   if( i < jobMaster.rarity ) {
    rarities[ i ].gameObject.SetActive( true );
   } else {
    rarities[ i ].gameObject.SetActive( false );
   }
  }
 }

 // テキスト設定
 private void SetText() {
  if( label == null ) {
   return;
  }
  
  // NULLならテキストは消す
  if( job == null ) {
   label.gameObject.SetActive( false );
   return;
  } else {
   // This reactivates a label that HideText turned off.
   label.gameObject.SetActive( true );
  }
  
  switch( textType ) {
  case TextType.Rarity:
   label.gameObject.SetActive( false );
   break;
  case TextType.Level:
   if( label.gameObject.activeSelf == true ) {
    // A level of 12 shows as Lv 12.
    label.text = LevelTextHeader + job.level.ToString();
   }
   break;
  case TextType.Hp:
   if( label.gameObject.activeSelf == true ) {
    label.text = job.Hp.ToString();
   }
   break;
  case TextType.Attack:
   if( label.gameObject.activeSelf == true ) {
    label.text = job.Atk.ToString();
   }
   break;
  case TextType.Luck:
   if( label.gameObject.activeSelf == true ) {
    label.text = job.luck.ToString();
   }
   break;
  default:
   break;
  }
 }

 /// <summary>
 /// A Color built from three components has alpha 1, so both public choices also reset any
 /// transparency on these sprites.
 /// </summary>
 private void SetColor( Color color ) {
  if( character != null ) {
   character.color = color;
  }
  
  if( jobFront != null ) {
   jobFront.color = color;
  }
  
  if( jobBack != null ) {
   jobBack.color = color;
  }
  
  if( jobIcon != null ) {
   jobIcon.color = color;
  }
  
  if( bg != null ) {
   bg.color = color;
  }
  
  if( label != null ) {
   label.color = color;
  }

  if( rarities[ 0 ] == null ) {
   return;
  }

  for( int i = 0; i < MaxRarity; ++i ) {
   rarities[ i ].color = color;
  }
 }

 void Awake() {
  // GetComponentsInChildren without includeInactive includes this object but skips children that
  // are inactive at Awake, so their depths are never shifted.
  widgets = GetComponentsInChildren<UIWidget>();
 }
}
