/*
 * Loads everything an enemy needs into one EnemyLoadContainer and then hands its instantiated
 * prefab to the caller. That covers the animator controller, material, prefab, texture, animation
 * clips, effects and an optional constant effect. The public Load picks a path by priority. High
 * runs a chain of steps that each skip once container.LoadFailed is set, with the outcome judged
 * once at the end. Any other priority starts all asynchronous steps in a row, and each success
 * callback tests container.LoadCompleted, so the step that fills the last gap triggers completion.
 * Both paths end the same way: success post-processes, calls back and activates, and failure
 * unloads and then calls onFailure.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Daughters;

namespace Jalvezo.Common
{
    public static class EnemyLoader
    {
        #region 通常ロード

        public static void Load(
            ResourceFormat format,
            int enemyId,
            LifeTimeEnum lifetime,
            CategoryEnum category,
            Daughters.PriorityEnum priority,
            Transform parent,
            bool activate,
            int layer,
            int outlineLayer,
            Action<GameObject> onSuccess = null,
            Action onFailure = null)
        {
            // The container holds every asset path for this enemy and format, and it also collects
            // the loaded results. Both branches fill this same object.
            var container = EnemyFileSystem.GetContainer(format, enemyId);
            // Only PriorityEnum.High takes the step-by-step path. Every other priority goes
            // through LoadAsync.
            if (priority == PriorityEnum.High)
            {
                EnemyLoader.Load(container, lifetime, category, parent, activate, layer, outlineLayer, onSuccess, onFailure);
            }
            else
            {
                EnemyLoader.LoadAsync(container, lifetime, category, parent, activate, layer, outlineLayer, onSuccess, onFailure);
            }
        }

        /// <summary>
        /// The steps run in a fixed order, and the order matters through LoadFailed: once one step
        /// fails, every later step logs a warning and returns without loading. Clips are always
        /// loaded with LifeTimeEnum.Immediate and effects with LifeTimeEnum.OnLevelChange. The
        /// caller's lifetime applies only to the other steps.
        /// </summary>
        public static void Load(
            EnemyLoadContainer container,
            LifeTimeEnum lifetime,
            CategoryEnum category,
            Transform parent,
            bool activate,
            int layer,
            int outlineLayer,
            Action<GameObject> onSuccess = null,
            Action onFailure = null)
        {
            // Controller
            LoadController(container, lifetime, category);
            // Material
            LoadMaterial(container, lifetime, category);
            // Prefab
            LoadPrefab(container, lifetime, category, parent, activate);
            // Texture
            LoadTexture(container, lifetime, category);
            // Clips
            LoadAnimationClips(container, LifeTimeEnum.Immediate, category);
            // Effects
            LoadEffects(container, LifeTimeEnum.OnLevelChange, category);
            // ConstantEffect
            if (!string.IsNullOrEmpty(container.ConstantEffectPath))
            {
                // This step runs only when ConstantEffectPath is non-empty. A null or empty path
                // skips it and is not treated as a failure.
                LoadConstantEffect(container, lifetime, category);
            }
            // 終了
            if (container.LoadCompleted)
            {
                // Post-processing receives the parent and both layers before the caller's callback
                // sees the prefab.
                container.LoadPostProcess(parent, layer, outlineLayer);
                if (onSuccess != null) onSuccess(container.Prefab);
                // SetActive is applied after onSuccess, so the callback receives the prefab before
                // its final active state is set.
                container.Prefab.SetActive(activate);
            }
            else
            {
                // 以下は応急処置
                container.UnloadObjects();
                if (onFailure != null)
                {
                    onFailure();
                }
            }
        }

        public static void LoadAsync(
            EnemyLoadContainer container,
            LifeTimeEnum lifetime,
            CategoryEnum category,
            Transform parent,
            bool activate,
            int layer,
            int outlineLayer,
            Action<GameObject> onSuccess = null,
            Action onFailure = null)
        {
            // This completion handler is shared by every async step. A step calls it only after
            // storing its own result and finding container.LoadCompleted true, and it passes
            // container.Prefab as obj. The order then matches the synchronous path: post-process,
            // caller callback, SetActive.
            Action<GameObject> loadCompletedAction = (obj) =>
            {
                container.LoadPostProcess(parent, layer, outlineLayer);
                if (onSuccess != null) onSuccess(obj);
                obj.SetActive(activate);
            };
            // This failure handler is also shared. The controller, material, prefab, texture and
            // clip steps set LoadFailed before calling it, while the effect steps hand it to
            // EffectLoader directly. It is called once for every failure that reaches it.
            Action loadFailedAction = () =>
            {
                // 以下は応急処置
                container.UnloadObjects();
                if (onFailure != null)
                {
                    onFailure();
                }
            };
            // Controller
            LoadControllerAsync(container, lifetime, category, loadCompletedAction, loadFailedAction);
            // Material
            LoadMaterialAsync(container, lifetime, category, loadCompletedAction, loadFailedAction);
            // Prefab
            LoadPrefabAsync(container, lifetime, category, parent, activate, loadCompletedAction, loadFailedAction);
            // Texture
            LoadTextureAsync(container, lifetime, category, loadCompletedAction, loadFailedAction);
            // Animation
            LoadAnimationClipsAsync(container, container.AnimationClipPaths.Keys.ToList(), lifetime, category, loadCompletedAction, loadFailedAction);
            // Effect
            LoadEffectsAsync(container, lifetime, category, loadCompletedAction, loadFailedAction);
            // ConstantEffect
            if (!string.IsNullOrEmpty(container.ConstantEffectPath))
            {
                // As on the synchronous path, an empty ConstantEffectPath leaves this step out.
                LoadConstantEffectAsync(container, lifetime, category, loadCompletedAction, loadFailedAction);
            }
        }
        #endregion

        #region 通常ロード
        static void LoadController(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category)
        {
            // Every synchronous step starts with this guard, so after the first failure the rest
            // of the chain only logs warnings.
            if (container.LoadFailed)
            {
                Debug.LogWarning("EnemyLoader.LoadController: Skipped loading due to failed flag is already true.");
                return;
            }
            // A null result is the only failure signal checked here. It sets LoadFailed, which
            // stops the steps that follow.
            var result = ResourceManagerBridge.LoadUnique<RuntimeAnimatorController>(container.ControllerPath, lifetime, category);
            if (result != null)
            {
                container.SetController(result);
            }
            else
            {
                container.LoadFailed = true;
            }
        }
        static void LoadMaterial(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning("EnemyLoader.LoadMaterial: Skipped loading due to failed flag is already true.");
                return;
            }

            var result = ResourceManagerBridge.LoadUnique<Material>(container.MaterialPath, lifetime, category);
            if (result != null)
            {
                container.SetMaterial(result);
            }
            else
            {
                container.LoadFailed = true;
            }
        }
        static void LoadPrefab(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category, Transform parent, bool activate)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning("EnemyLoader.LoadPrefab: Skipped loading due to failed flag is already true.");
                return;
            }

            var result = ResourceManagerBridge.LoadUnique<GameObject>(container.PrefabPath, lifetime, category);
            if (result != null)
            {
                // The container keeps a new instance made with GameObject.Instantiate, not the
                // loaded asset. Later changes such as SetActive therefore act on the copy.
                container.SetPrefab(GameObject.Instantiate(result));
            }
            else
            {
                container.LoadFailed = true;
            }
        }
        static void LoadTexture(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning("EnemyLoader.LoadTexture: Skipped loading due to failed flag is already true.");
                return;
            }

            var result = ResourceManagerBridge.LoadUnique<Texture2D>(container.TexturePath, lifetime, category);
            if (result != null)
            {
                container.SetTexture(result);
            }
            else
            {
                container.LoadFailed = true;
            }
        }
        static void LoadAnimationClips(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category)
        {
            // State names are taken from AnimationClips keys, while the paths to load come from
            // AnimationClipPaths. The two must agree for the check below to pass.
            var stateNames = container.AnimationClips.Keys.Distinct();
            if (container.LoadFailed)
            {
                Debug.LogWarning(
                    string.Format(
                        "EnemyLoader.LoadAnimationClips: Skipped loading due to failed flag is already true. stateNames = {0}",
                         string.Join(",", stateNames.ToArray())));
                return;
            }

            // Every state needs an entry in AnimationClipPaths. The first missing one logs a
            // warning and returns before any clip is loaded, and LoadFailed is left as it was.
            foreach (var stateName in stateNames)
            {
                if (!container.AnimationClipPaths.ContainsKey(stateName))
                {
                    Debug.LogWarning(
                        string.Format(
                            "EnemyLoader.LoadAnimationClips: no such state. stateName = {0}",
                            stateName));
                    return;
                }
            }
            // One call loads every distinct path in AnimationClipPaths, not only the paths for
            // these state names. For example, two states mapped to the same clip path issue a
            // single load. The results are keyed by asset name.
            var results = ResourceManagerBridge.LoadUnique<AnimationClip>(container.AnimationClipPaths.Values.Distinct().ToList(), lifetime, category);
            foreach (var keyValue in results)
            {
                var assetName = keyValue.Key;
                var result = keyValue.Value;
                // A null clip sets LoadFailed, but the loop continues and still stores the
                // remaining clips.
                if (result != null)
                {
                    container.SetAnimationClipByAssetName(assetName, result);
                }
                else
                {
                    container.LoadFailed = true;
                }
            }
        }
        static void LoadEffects(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning("EnemyLoader.LoadEffects: Skipped loading due to failed flag is already true.");
                return;
            }
            // Each effect path is requested separately. Success records that effect in the
            // container by its asset name, and failure sets LoadFailed. No effect object is kept
            // by this step.
            foreach (var path in container.EffectPaths)
            {
                EffectLoader.LoadRequestOnly(path, lifetime, category, (name) =>
                {
                    container.SetEffectLoadedByAssetName(name);
                },
                () =>
                {
                    container.LoadFailed = true;
                });
            }
        }
        static void LoadConstantEffect(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning("EnemyLoader.LoadConstantEffect: Skipped loading due to failed flag is already true.");
                return;
            }
            // The constant effect is loaded with no parent and with activate set to false. The
            // resulting object is stored in the container.
            EffectLoader.Load(container.ConstantEffectPath, lifetime, category, null, false, (obj) =>
            {
                container.SetConstantEffectLoaded(obj);
            },
            () =>
            {
                container.LoadFailed = true;
            });
        }
        #endregion

        #region 非同期ロード
        static void LoadControllerAsync(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            // Unlike the clip and effect steps, this step and the material, prefab and texture
            // steps start without checking LoadFailed.
            ResourceManagerBridge.LoadUniqueAsync<RuntimeAnimatorController>(
                container.ControllerPath, lifetime, category,
                (obj, name) =>
                {
                    container.SetController(obj);
                    // Because the check comes after SetController, completion is detected by
                    // whichever step stores the container's last missing result, whatever asset
                    // type that is.
                    if (container.LoadCompleted && onSuccess != null)
                    {
                        onSuccess(container.Prefab);
                    }
                },
                () =>
                {
                    container.LoadFailed = true;
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                });
        }

        static void LoadMaterialAsync(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            ResourceManagerBridge.LoadUniqueAsync<Material>(
                container.MaterialPath, lifetime, category,
                (obj, name) =>
                {
                    container.SetMaterial(obj);
                    if (container.LoadCompleted && onSuccess != null)
                    {
                        onSuccess(container.Prefab);
                    }
                },
                () =>
                {
                    container.LoadFailed = true;
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                });
        }
        static void LoadPrefabAsync(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category, Transform parent, bool activate = true, Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            ResourceManagerBridge.LoadUniqueAsync<GameObject>(
                container.PrefabPath, lifetime, category,
                (obj, name) =>
                {
                    // As on the synchronous path, the container stores an instance and not the
                    // loaded asset. It is this instance, container.Prefab, that goes to onSuccess.
                    container.SetPrefab(GameObject.Instantiate(obj));
                    if (container.LoadCompleted && onSuccess != null)
                    {
                        onSuccess(container.Prefab);
                    }
                },
                () =>
                {
                    container.LoadFailed = true;
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                });
        }
        static void LoadTextureAsync(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            ResourceManagerBridge.LoadUniqueAsync<Texture2D>(
                container.TexturePath, lifetime, category,
                (obj, name) =>
                {
                    container.SetTexture(obj);
                    if (container.LoadCompleted && onSuccess != null)
                    {
                        onSuccess(container.Prefab);
                    }
                },
                () =>
                {
                    container.LoadFailed = true;
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                });
        }
        static void LoadAnimationClipsAsync(EnemyLoadContainer container, List<string> stateNames, LifeTimeEnum lifetime, CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            // This guard sees only failures that are already recorded when the step starts.
            if (container.LoadFailed)
            {
                Debug.LogWarning(
                    string.Format(
                        "EnemyLoader.LoadAnimationClipAsync: Skipped loading due to failed flag is already true. stateName = {0}",
                         string.Join(",", stateNames.ToArray())));
                return;
            }
            // LoadAsync passes AnimationClipPaths.Keys as stateNames, so this check cannot fail on
            // that path. It only matters for callers such as LoadAnimationClipAsync that pass
            // arbitrary names.
            foreach (var stateName in stateNames)
            {
                if (!container.AnimationClipPaths.ContainsKey(stateName))
                {
                    Debug.LogWarning(
                        string.Format(
                            "EnemyLoader.LoadAnimationClipAsync: no such state. stateName = {0}",
                            stateName));
                    return;
                }
            }
            ResourceManagerBridge.LoadUniqueAsync<AnimationClip>(
                stateNames.Select(n => container.AnimationClipPaths[n]).Distinct().ToList(), lifetime, category,
                (obj, name) =>
                {
                    container.SetAnimationClipByAssetName(name, obj);
                    if (container.LoadCompleted && onSuccess != null)
                    {
                        onSuccess(container.Prefab);
                    }
                },
                () =>
                {
                    container.LoadFailed = true;
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                });
        }
        static void LoadAnimationClipAsync(EnemyLoadContainer container, string stateName, LifeTimeEnum lifetime, CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            // This is the single-state form: it puts the one name in a list and reuses the
            // multi-state load.
            LoadAnimationClipsAsync(container, new List<string>() { stateName }, lifetime, category, onSuccess, onFailure);
        }

        static void LoadEffectsAsync(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning("EnemyLoader.LoadEffectsAsync: Skipped loading due to failed flag is already true.");
                return;
            }
            foreach (var path in container.EffectPaths)
            {
                // The failure callback is passed through unchanged, so a failed effect reaches
                // onFailure without setting LoadFailed.
                EffectLoader.LoadAsyncRequestOnly(path, lifetime, category,
                    (name) =>
                    {
                        container.SetEffectLoadedByAssetName(name);
                        if (container.LoadCompleted && onSuccess != null)
                        {
                            onSuccess(container.Prefab);
                        }
                    },
                    onFailure);
            }
        }
        static void LoadConstantEffectAsync(EnemyLoadContainer container, LifeTimeEnum lifetime, CategoryEnum category, Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning("EnemyLoader.LoadConstantEffectAsync: Skipped loading due to failed flag is already true.");
                return;
            }

            // The constant effect is loaded with no parent and inactive, as on the synchronous
            // path. Failure goes directly to onFailure, and LoadFailed is not set.
            EffectLoader.LoadAsync(container.ConstantEffectPath, lifetime, category, null, false, (obj) =>
            {
                container.SetConstantEffectLoaded(obj);
                if (container.LoadCompleted && onSuccess != null)
                {
                    onSuccess(container.Prefab);
                }
            },
            onFailure);
        }
        #endregion
    }
}
