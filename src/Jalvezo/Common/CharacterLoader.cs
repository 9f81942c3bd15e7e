/*
 * Builds a character from a CharacterLoadContainer: it loads the base prefab first, then the
 * animator controller, mesh and texture parts, animation clips, effects and an optional constant
 * effect, and registers each loaded asset back into the container. Every loader checks the
 * container's LoadFailed flag first and skips its work when it is set, so one failure stops the
 * later steps. The synchronous path checks container.LoadCompleted once, after all requests have
 * been issued. The asynchronous path checks LoadCompleted in each request's callback, so the last
 * request to finish triggers the shared success wrapper. On success the container is
 * post-processed, the caller is notified and the prefab's active state is set; on failure the
 * container's objects are unloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Jalvezo.Common
{
  /// <summary>
  /// Unityで使いやすいように作られたキャラクター専用ファイルローダー
  /// CharacterFileSystem を基礎にして記述している
  /// </summary>
  public static class CharacterLoader
  {
    /// <summary>
    /// Uniform 0.93 on all three axes. The success wrapper in Load assigns it as localScale to
    /// female models, so it replaces whatever local scale the object had at that point.
    /// </summary>
    public static readonly Vector3 FemaleModelScale = new Vector3(0.93f, 0.93f, 0.93f);

    /// <summary>
    /// CharacterModelInfo をもとにプレハブを読み込み、シーンに追加する
    /// ※ container.Prefab.SetActive()で最終的に有効化を行い、依存ファイルを読み込んでいく。
    /// </summary>
    /// <param name="format">AssetFormat = ヒエラルキー or リソース</param>
    /// <param name="lifetime">ResourceManager の各 Daughter 用</param>
    /// <param name="info">読み込むキャラクターの情報クラス。服装などを指定し、それに吸い込ませる仕組み。</param>
    /// <param name="parent">親オブジェクトの指定。ScaleとPostionを0化する</param>
    /// <param name="activate">読み込み後ただちにアクティベートを行うかどうか</param>
    /// <param name="layer">最終的に設定するデフォルトのレイヤー番号。</param>
    /// <param name="outlineLayer">輪郭レイヤーに設定するレイヤー番号。レイヤー番号を分けると光源が効かなくなる→Emission値を入れるシェーダとして対応。Bodyのみ。</param>
    /// <param name="onSuccess">ロードに必要な全アセットのロード完了時に呼ばれる。container.Prefab に完成したプレハブが入ってる。</param>
    /// <param name="onFailure">失敗時に呼ばれる。failedに既に失敗フラグは立ってる。</param>
    public static void Load(ResourceFormat format, CharacterModelInfo info, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Daughters.PriorityEnum priority, Transform parent, bool activate, int layer, int outlineLayer, Action<GameObject> onSuccess = null, Action onFailure = null, bool isPartialLoad = false)
    {
      // isPartialLoad is stored on the container, and the loaders read it through IsPartialLoad to
      // skip the effect paths.
      var container = CharacterFileSystem.GetContainer(format, info, isPartialLoad);
      // The gender scale is applied before the caller's callback runs. In the async path this
      // wrapper runs inside LoadAsync's wrapper, after LoadPostProcess and before SetActive.
      Action<GameObject> onSuccessWrapper = obj => {
        if (info.Gender == Peldaria.Gender.female) obj.transform.localScale = FemaleModelScale;
        if (onSuccess != null) onSuccess(obj);
      };
      // Only the MyMotion priority loads synchronously; every other priority goes through
      // LoadAsync.
      if(priority == Daughters.PriorityEnum.MyMotion) Load(container, lifetime, category, parent, activate, layer, outlineLayer, onSuccessWrapper, onFailure);
      else LoadAsync(container, lifetime, category, parent, activate, layer, outlineLayer, onSuccessWrapper, onFailure);
    }

    /// <summary>
    /// CharacterLoadContainer をもとにプレハブを同期で読み込み、シーンに追加する
    /// ※ container.Prefab.SetActive()で最終的に有効化を行い、依存ファイルを読み込んでいく。
    /// </summary>
    /// <param name="container">AssetFormat を考慮して CharacterFileSystem から取得した CharacterLoadContainer。def名等が分かるように情報を蓄える。</param>
    /// <param name="lifetime">ResourceManager の各 Daughter 用</param>
    /// <param name="parent">親オブジェクトの指定。ScaleとPostionを0化する</param>
    /// <param name="activate">読み込み後ただちにアクティベートを行うかどうか</param>
    /// <param name="layer">最終的に設定するデフォルトのレイヤー番号。</param>
    /// <param name="outlineLayer">輪郭レイヤーに設定するレイヤー番号。レイヤー番号を分けると光源が効かなくなる→Emission値を入れるシェーダとして対応。Bodyのみ。</param>
    /// <param name="onSuccess">ロードに必要な全アセットのロード完了時に呼ばれる。container.Prefab に完成したプレハブが入ってる。</param>
    /// <param name="onFailure">失敗時に呼ばれる。failedに既に失敗フラグは立ってる。</param>
    public static void Load(CharacterLoadContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Transform parent, bool activate, int layer, int outlineLayer, Action<GameObject> onSuccess = null, Action onFailure = null)
    {
      var meshParts = new List<CharacterPartEnum>(){
        CharacterPartEnum.BodyMesh,
        CharacterPartEnum.FaceMesh,
        CharacterPartEnum.HairMesh,
        CharacterPartEnum.WeaponMesh
      };
      var textureParts = new List<CharacterPartEnum>(){
        CharacterPartEnum.BodyTexture,
        CharacterPartEnum.FaceTexture,
        CharacterPartEnum.HairTexture,
        CharacterPartEnum.WeaponTexture
      };
      
      // The prefab must be loaded first, because the later steps register their parts on the
      // container that holds it. If it fails, each following loader only logs a warning and
      // returns.
      LoadPrefab(container, lifetime, category, parent, activate);
      LoadUnique<RuntimeAnimatorController>(container, CharacterPartEnum.Controller, lifetime, category);
      LoadUnique<GameObject>(container, meshParts, lifetime, category); // 3Dデータ用のプレハブ
      LoadUnique<Texture2D>(container, textureParts, lifetime, category); // UV展開用のイメージファイル
      // Clips use the Immediate lifetime and effects use OnLevelChange, not the caller's lifetime.
      LoadAnimationClips(container, Daughters.LifeTimeEnum.Immediate, category);
      if(!container.IsPartialLoad)
        LoadEffects(container, Daughters.LifeTimeEnum.OnLevelChange, category);
      if(!string.IsNullOrEmpty(container.ConstantEffectPath))
        LoadConstantEffect(container, lifetime, category);
      
      // Success is decided only by container.LoadCompleted after every request has been issued,
      // not by the result of any single step.
      if (container.LoadCompleted) {
        container.LoadPostProcess(parent, layer, outlineLayer);
        if (onSuccess != null) onSuccess(container.Prefab);
        // The callback receives the prefab before its active state is set.
        container.Prefab.SetActive(activate);
      } else {
        container.UnloadObjects();
        if (onFailure != null) onFailure();
      }
    }

    /// <summary>
    /// CharacterLoadContainer をもとにプレハブを非同期で読み込み、シーンに追加する
    /// ※ container.Prefab.SetActive()で最終的に有効化を行い、依存ファイルを読み込んでいく。
    /// </summary>
    /// <param name="container">AssetFormat を考慮して CharacterFileSystem から取得した CharacterLoadContainer。def名等が分かるように情報を蓄える。</param>
    /// <param name="lifetime">ResourceManager の各 Daughter 用</param>
    /// <param name="parent">親オブジェクトの指定。ScaleとPostionを0化する</param>
    /// <param name="activate">読み込み後ただちにアクティベートを行うかどうか</param>
    /// <param name="layer">最終的に設定するデフォルトのレイヤー番号。</param>
    /// <param name="outlineLayer">輪郭レイヤーに設定するレイヤー番号。レイヤー番号を分けると光源が効かなくなる→Emission値を入れるシェーダとして対応。Bodyのみ。</param>
    /// <param name="onSuccess">ロードに必要な全アセットのロード完了時に呼ばれる。container.Prefab に完成したプレハブが入ってる。</param>
    /// <param name="onFailure">失敗時に呼ばれる。failedに既に失敗フラグは立ってる。</param>
    public static void LoadAsync(CharacterLoadContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Transform parent, bool activate, int layer, int outlineLayer, Action<GameObject> onSuccess = null, Action onFailure = null)
    {
      // This may be reached from any async request whose callback finds LoadCompleted true. It
      // runs post-processing, then the caller, then activation, in the same order as the
      // synchronous path.
      Action<GameObject> onSuccessWrapper = obj => {
        container.LoadPostProcess(parent, layer, outlineLayer);
        if (onSuccess != null) onSuccess(obj);
        obj.SetActive(activate);
      };
      // Every async failure callback that receives this wrapper leads here, so the container is
      // unloaded before the caller is told.
      Action onFailureWrapper = () => {
        container.UnloadObjects();
        if (onFailure != null) onFailure();
      };

      var meshParts = new List<CharacterPartEnum>(){
        CharacterPartEnum.BodyMesh,
        CharacterPartEnum.FaceMesh,
        CharacterPartEnum.HairMesh,
        CharacterPartEnum.WeaponMesh
      };
      var textureParts = new List<CharacterPartEnum>(){
        CharacterPartEnum.BodyTexture,
        CharacterPartEnum.FaceTexture,
        CharacterPartEnum.HairTexture,
        CharacterPartEnum.WeaponTexture
      };
      
      // The prefab is loaded synchronously even on this path, so the async requests below always
      // have a prefab to attach their parts to.
      LoadPrefab(container, lifetime, category, parent, activate); // 3Dデータ用のプレハブ
      // When the prefab fails, no async request is issued, and failure is reported before this
      // method returns.
      if(container.LoadFailed) {
        onFailureWrapper();
        return;
      }
      LoadUniqueAsync<RuntimeAnimatorController>(container, CharacterPartEnum.Controller, lifetime, category, onSuccessWrapper, onFailureWrapper);
      LoadUniqueAsync<GameObject>(container, meshParts, lifetime, category, onSuccessWrapper, onFailureWrapper); // 3Dデータ用のプレハブ
      LoadUniqueAsync<Texture2D>(container, textureParts, lifetime, category, onSuccessWrapper, onFailureWrapper); // UV展開用のイメージファイル
      LoadAnimationClipsAsync(container, lifetime, category, onSuccessWrapper, onFailureWrapper);
      if(!container.IsPartialLoad)
        LoadEffectsAsync(container, lifetime, category, onSuccessWrapper, onFailureWrapper);
      if(!string.IsNullOrEmpty(container.ConstantEffectPath))
        LoadConstantEffectAsync(container, lifetime, category, onSuccessWrapper, onFailureWrapper);
    }

    /// <summary>
    /// 3Dモデルを最初に作る（同期）
    /// </summary>
    static void LoadPrefab(CharacterLoadContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Transform parent, bool activate)
    {
      if(container.LoadFailed) {
        Debug.LogWarning($"CharacterLoader.LoadPrefab: Skipped loading due to failed flag is already true. part = Prefab");
        return;
      }
      
      // A null result is the only failure signal; there is no exception handling here.
      var prefab = Utils.Unity.LoadPrefab(container.PrefabPath);

      // 読み込み成功で対応する Key(辞書の引数)を指定してオブジェクトを登録する。
      if(prefab != null) 
        container.SetCharacterPartByAssetName(container.PrefabPath, prefab);
      else container.LoadFailed = true;
    }

    /// <summary>
    /// 指定したパーツ(foreach 要素)ぶん ResourceManagerBridge を介して、CharacterLoadContainer のパスから目的のリソースを読み込む（同期）
    /// </summary>
    static void LoadUnique<T>(CharacterLoadContainer container, List<CharacterPartEnum> parts, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category) where T: UnityEngine.Object
    {
      if(container.LoadFailed) {
        // The warning lists the skipped parts, for example
        // "BodyMesh,FaceMesh,HairMesh,WeaponMesh".
        Debug.LogWarning($"CharacterLoader.LoadUnique: Skipped loading due to failed flag is already true. part = {string.Join(",", parts.Select(p => p.ToString()).ToArray())}");
        return;        
      }

      // 読みたいパーツのパスを登録する
      var paths = container.GetPathsFromPartEnums(parts);
      // The result is enumerated as key/value pairs of asset name and loaded object.
      var res = ResourceManagerBridge.LoadUnique<T>(paths, lifetime, category);

      foreach(var r in res)
      {
        // foreach 要素。KeyValue
        var partName = r.Key;  // 読み込んだリソースに付けられているファイル名
        var obj = r.Value;
        // A null value sets LoadFailed, but the loop goes on and still registers the parts that
        // did load.
        if(obj != null) // 読み込み成功で対応するKey(辞書の引数)を指定してオブジェクトを登録する。
          container.SetCharacterPartByAssetName<T>(partName, obj);
        else container.LoadFailed = true;
      }
    }
    static void LoadUnique<T>(CharacterLoadContainer container, CharacterPartEnum part, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category) where T: UnityEngine.Object
    {
      // Wraps a single part in a one-element list so that one code path handles both overloads.
      LoadUnique<T>(container, new List<CharacterPartEnum>(){part}, lifetime, category);
    }

    /// <summary>
    /// 3Dモデルに付随してくるアニメーションファイルを それぞれ読み込む（同期）
    /// </summary>
    static void LoadAnimationClips(CharacterLoadContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category)
    {
      // The state names are gathered before the failure check so that the warning can list them.
      var states = container.AnimationClips.Keys.Distinct();
      if(container.LoadFailed) {
        Debug.LogWarning($"CharacterLoader.LoadAnimationClips: Skipped loading due to failed flag is already true. stateNames = {string.Join(",", states.ToArray())}");
        return;        
      }

      foreach(var def in states)
      {
        // If any state has no path, the method logs and returns without loading any clip and
        // without setting LoadFailed.
        if(!container.AnimationClipPaths.ContainsKey(def)) {
          Debug.LogWarning($"CharacterLoader.LoadAnimationClips: no such state. stateName = {def}");
          return;
        }
      }

      // This requests every distinct value in AnimationClipPaths, not only the paths of the states
      // above. For example, two states that share one clip path produce a single request.
      var res = ResourceManagerBridge.LoadUnique<AnimationClip>(container.AnimationClipPaths.Values.Distinct().ToList(), lifetime, category);

      foreach(var r in res)
      {
        var partName = r.Key;
        var obj = r.Value;
        // As with the parts, a null clip marks failure but does not stop the remaining clips from
        // being registered.
        if(obj != null) // 読み込み成功
          container.SetAnimationClipByAssetName(partName, obj);
        else container.LoadFailed = true;
      }
    }

    /// <summary>
    /// 3Dモデルを動かした時に出てくるエフェクトを読み込む（同期）
    /// </summary>
    static void LoadEffects(CharacterLoadContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category)
    {
      if(container.LoadFailed) {
        Debug.LogWarning($"CharacterLoader.LoadEffects: Skipped loading due to failed flag is already true.");
        return;        
      }

      // Each effect path gets its own request. A success marks that effect as loaded by asset
      // name, and any single failure sets LoadFailed.
      foreach(var path in container.EffectPaths)
      {
        EffectLoader.LoadRequestOnly(path, lifetime, category,
          (name) => { // onSuccess
            container.SetEffectLoadedByAssetName(name);
          },
          () => { // onFailure
            container.LoadFailed = true;
          });
      }
    }

    static void LoadConstantEffect(CharacterLoadContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category)
    {
      if(container.LoadFailed) {
        Debug.LogWarning($"CharacterLoader.LoadConstantEffect: Skipped loading due to failed flag is already true.");
        return;        
      }

      // The sub effect below is requested after the main constant effect, and only when its path
      // is non-empty. A failure of either one sets the same LoadFailed flag.
      EffectLoader.Load(container.ConstantEffectPath, lifetime, category, null, false, obj => {
        container.SetConstantEffectLoaded(obj);
      },
      () => {
        container.LoadFailed = true;
      });
      if(!string.IsNullOrEmpty(container.SubConstantEffectPath)) {
         EffectLoader.Load(container.SubConstantEffectPath, lifetime, category, null, false, obj => { // 読み込み成功時走る
           container.SetSubConstantEffectLoaded(obj);
         }, () => { // 読み込み失敗時走る
           container.LoadFailed = true;
         });
      }
    }

    /// <summary>
    /// 非同期版
    /// 指定したパーツ(foreach 要素)ぶん ResourceManagerBridge を介して、CharacterLoadContainer のパスから目的のリソースを読み込む（非同期）
    /// </summary>
    static void LoadUniqueAsync<T>(CharacterLoadContainer container, List<CharacterPartEnum> parts, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null) where T: UnityEngine.Object
    {
      if(container.LoadFailed) {
        Debug.LogWarning($"CharacterLoader.LoadAsync: Skipped loading due to failed flag is already true. parts = {string.Join(",", parts.Select(p => p.ToString()).ToArray())}");
        return;
      }

      // Distinct removes duplicates, so two parts that resolve to the same path are requested only
      // once.
      var paths = container.GetPathsFromPartEnums(parts).Distinct().ToList();
      ResourceManagerBridge.LoadUniqueAsync<T>(paths, lifetime, category, 
      (obj, name) => {
        // The generic type decides where the asset is stored. Clips go to the clip table and
        // everything else goes to the character parts.
        if(typeof(T) == typeof(AnimationClip)) container.SetAnimationClipByAssetName(name, obj as AnimationClip);
        else container.SetCharacterPartByAssetName(name, obj);
        // Completion is checked after each registration, so the success wrapper waits until the
        // last outstanding asset of any kind has arrived.
        if(container.LoadCompleted && onSuccess != null) onSuccess(container.Prefab);
      },
      () => {
        // The flag is set before the failure callback runs, so loaders that start after this
        // failure return early.
        container.LoadFailed = true;
        if(onFailure != null) onFailure();
      });
    }
    static void LoadUniqueAsync<T>(CharacterLoadContainer container, CharacterPartEnum part, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null) where T: UnityEngine.Object
    {
      // The single-part form of the list overload, forwarding the callbacks unchanged.
      LoadUniqueAsync<T>(container, new List<CharacterPartEnum>(){part}, lifetime, category, onSuccess, onFailure);
    }
    
    static void LoadAnimationClipsAsync(CharacterLoadContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null)
    {
      var states = container.AnimationClips.Keys.Distinct();
      if(container.LoadFailed) {
        Debug.LogWarning($"CharacterLoader.LoadAnimationClipAsync: Skipped loading due to failed flag is already true. stateNames = {string.Join(",", states.ToArray())}");
        return;        
      }

      foreach(var def in states)
      {
        if(!container.AnimationClipPaths.ContainsKey(def)) {
          Debug.LogWarning($"CharacterLoader.LoadAnimationClipAsync: no such state. stateName = {def}");
          return;
        }
      }

      // Unlike the synchronous version, the paths here come only from the collected states, looked
      // up through AnimationClipPaths and de-duplicated. For example, states A and B that map to
      // the same path give one request.
      ResourceManagerBridge.LoadUniqueAsync<AnimationClip>(states.Select(n => container.AnimationClipPaths[n]).Distinct().ToList(), lifetime, category, (obj, name) => {
        container.SetAnimationClipByAssetName(name, obj);
        if(container.LoadCompleted && onSuccess != null) onSuccess(container.Prefab);
      },
      () => {
        container.LoadFailed = true;
        if(onFailure != null) onFailure();
      });
    }

    /// <summary>
    /// 3Dモデルを動かした時に出てくるエフェクトを読み込む（非同期）
    /// </summary>
    static void LoadEffectsAsync(CharacterLoadContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null)
    {
      if(container.LoadFailed) {
        Debug.LogWarning($"CharacterLoader.LoadEffectAsync: Skipped loading due to failed flag is already true.");
        return;        
      }
      foreach(var path in container.EffectPaths)
      {
        // The failure callback is passed straight through, so a failed effect goes directly to the
        // failure wrapper.
        EffectLoader.LoadAsyncRequestOnly(path, lifetime, category,
          (name) => { // onSuccess
            container.SetEffectLoadedByAssetName(name);
            if(container.LoadCompleted && onSuccess != null) onSuccess(container.Prefab);
          },
          onFailure); // onFailure
      }
    }

    static void LoadConstantEffectAsync(CharacterLoadContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null)
    {
      if(container.LoadFailed) {
        Debug.LogWarning($"CharacterLoader.LoadConstantEffectAsync: Skipped loading due to failed flag is already true.");
        return;        
      }

      // The constant effect and the optional sub effect each check LoadCompleted on success, so
      // either one can be the request that completes the load.
      EffectLoader.LoadAsync(container.ConstantEffectPath, lifetime, category, null, false, obj => { // 読み込み成功時走る
        container.SetConstantEffectLoaded(obj);
        if(container.LoadCompleted && onSuccess != null) onSuccess(container.Prefab);
      }, onFailure);
      if(!string.IsNullOrEmpty(container.SubConstantEffectPath)) {
         EffectLoader.LoadAsync(container.SubConstantEffectPath, lifetime, category, null, false, obj => { // 読み込み成功時走る
           container.SetSubConstantEffectLoaded(obj);
          // The sub effect shares the same failure callback as the main constant effect.
          if(container.LoadCompleted && onSuccess != null) onSuccess(container.Prefab);
         }, onFailure);
      }
    }
  }
}
