/*
 * A lazily created singleton that runs scene loads behind a fade. Load picks a fade prefab by fade
 * type, instantiates it from Resources and hands the load delegate and timings to its
 * FadeTransitionManager component. Only one fade runs at a time: Load is ignored while a
 * transition reference is held, and DisableFade clears that reference. The two ready flags start
 * true for the default-motion types and false for the custom ones, so for custom types other code
 * must set them. The action edit methods forward to the running fade only when the last Load was
 * not async.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary> ロード時に利用するフェードのマネージャクラス </summary>
public class FadeManager
{
  private static FadeManager instance;
  /// <summary>
  /// Created on the first access and then kept in the static field.
  /// </summary>
  public static FadeManager Instance
  {
    get
    {
      if(instance == null)
      {
        instance = new FadeManager();
      }
      return instance;
    }
  }

  // ロード時に表示するフェードの種類
  public enum FadeType
  {
    Base,       // 規定のフェード処理で遷移させる
    Custom,     // モーション再生などを含む処理で遷移させる
    Modal,      // モダール遷移
    Quest,      // クエスト画面からの遷移
    MenuBase,  // メニュー共通フェード使用、規定のフェード処理で遷移させる
    MenuCustom,// メニュー共通フェード使用、モーション再生などを含む処理で遷移させる
  }

  private FadeTransitionManager fadeTransition;

  // フェードが表示中か
  public bool IsFade { get { return this.fadeTransition != null; } }
  
  // フェードのゲームオブジェクト
  private static readonly string CustomFadePath = "Default/Prefabs/Common/CustomFadeTransition";
  private static readonly string CustomAsyncFadePath = "Default/Prefabs/Common/CustomFadeTransitionAsync";
  private static readonly string ModalFadePath = "Default/Prefabs/Common/ModalFadeTransition";
  private static readonly string QuestFadePath = "Default/Prefabs/Common/CustomFadeTransitionQuest";
  private static readonly string CustomMenuFadePath = "Default/Prefabs/Common/CustomFadeTransitionMenu";

  /// <summary>
  /// Kept from the last Load call so that DeleteLoadAction and OverwriteLoadAction can skip async
  /// fades.
  /// </summary>
  private bool isAsync = false;

  // フェードしている間に既にロード処理が実行されたか
  public bool IsAlreadyLoadScene {
    get {
      if (this.fadeTransition == null)
      {
        return false;
      }
      return this.fadeTransition.IsLoadScene;
    }
  }

  /// <summary> ロード準備ができたか フェードが終了したら falseになるので、ここが false ロード画面へ遷移させる </summary>
  public bool IsReadyLoad { get; set; }

  /// <summary> フェードイン可能か </summary>
  public bool IsReadyFadeIn { get; set; }

  /// <summary> フェードつきのロード処理 </summary>
  /// <param name="loadAction"> ロード処理を記述したデリゲート </param>
  /// <param name="fadeType"> ロード時に表示するフェードの種類 </param>
  /// <param name="isAsync"> 非同期処理か </param>
  /// <param name="fadeOutTime"> FadeOut開始から終了までの時間 </param>
  /// <param name="fadeInTime"> FadeIn開始から終了までの時間 </param>
  /// <param name="holdTime">FadeOut終了からFadeIn開始までの時間 </param>
  public void Load( Func<List<AsyncOperation> > loadAction, FadeType fadeType = FadeType.Base,bool isAsync = false, float fadeOutTime = 0.5f, float fadeInTime = 0.5f,float holdTime = 0f) {
    // A second Load while a fade is held returns here without any change, even to isAsync.
    if (fadeTransition != null)
    {
      return;
    }

    this.isAsync = isAsync;
    // isAsync affects the prefab only for Base and Custom; the other types use one fixed prefab.
    string fadeFilePath;
    // 非同期の場合はイージングを使わないフェード
    switch (fadeType)
    {
      case FadeType.Base:
        // 通常のフェード
        fadeFilePath = isAsync ? CustomAsyncFadePath : CustomFadePath;
        // Both flags start true, so nothing outside needs to signal readiness; Custom starts them
        // false instead.
        ReadyFlagClear( true );
        break;

      case FadeType.Custom:
        // 独自モーションを含むフェード
        fadeFilePath = isAsync ? CustomAsyncFadePath : CustomFadePath;
        ReadyFlagClear();
        break;

      // Modal calls no ReadyFlagClear, so both flags keep their values from earlier use.
      case FadeType.Modal:
        fadeFilePath = ModalFadePath;
        break;

		  case FadeType.Quest:
			  // クエストからの遷移
			  fadeFilePath = QuestFadePath;
			  ReadyFlagClear();
			  break;

		case FadeType.MenuBase:
        // メニューバーがある場合のフェード
        fadeFilePath = CustomMenuFadePath;
        ReadyFlagClear(true);
        break;

      case FadeType.MenuCustom:
        // メニューバーがあるかつ独自モーションを含むフェード
        fadeFilePath = CustomMenuFadePath;
        ReadyFlagClear();
        break;

      // Reached only by values outside the declared enum members; behaves like synchronous Base.
      default:
        fadeFilePath = CustomFadePath;
        ReadyFlagClear(true);
        break;
    }

    GameObject fadeObj = UnityEngine.Object.Instantiate( Resources.Load(fadeFilePath) ) as GameObject;
    fadeTransition = fadeObj.GetComponent<FadeTransitionManager>();

    // Action and times are set before Begin.
    fadeTransition.SetAction(loadAction);
    fadeTransition.SetFadeTime(fadeOutTime, fadeInTime, holdTime);
    fadeTransition.Begin();
   
  }

  /// <summary>
  /// Sets both flags to the same value, false by default.
  /// </summary>
  public void ReadyFlagClear(bool flag = false)
  {
    IsReadyLoad = flag;
    IsReadyFadeIn = flag;
  }

  /// <summary> フェードを無効化する </summary>
  public void DisableFade() {
    fadeTransition = null;
  }

  public void DeleteLoadAction()
  {
    if ( isAsync ) { return; }
    if (fadeTransition != null)
    {
      // Nothing happens when no fade is held.
      fadeTransition.GetComponent<FadeTransitionManager>().DeleteLoadAction();
    }
  }

  public void OverwriteLoadAction( Func<List<AsyncOperation> > loadAction )
  {
    if ( isAsync ) { return; }
    if (fadeTransition != null)
    {
      fadeTransition.GetComponent<FadeTransitionManager>().OverwriteLoadAction( loadAction );
    }
  }

}
