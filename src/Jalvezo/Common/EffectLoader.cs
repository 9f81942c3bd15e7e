/*
 * Loads an effect prefab together with the assets it depends on, either blocking or through
 * callbacks, and can spawn the prefab or only register a load request for it. For bundle-format
 * paths, GetDependencyPaths reads the bundle's dependency list from AssetBundleMasterCache and
 * sorts it by file extension into five lists, which go into an EffectContainer. The loaders then
 * fill that container in a fixed order: textures, materials, animation clips, controllers, meshes,
 * and finally the prefab. Every stage first checks container.LoadFailed. CheckFailure sets that
 * flag the first time any stage fails, so onFailure fires at most once per load and all later
 * stages are skipped. Paths not in bundle format skip dependency handling and go straight to
 * ResourceManagerBridge or ResourceManager.
 */
namespace Jalvezo.Common
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Peldaria;
    using UnityEngine;

    /// <summary>
    /// エフェクトのロードを行う処理
    /// </summary>
	public static class EffectLoader
	{
        /// <summary>
        /// GetDependencyPaths compares these suffixes with a lowercased extension, so each must
        /// stay lowercase and keep its leading dot. A dependency whose extension matches none of
        /// the five is dropped and never loaded.
        /// </summary>
        private static readonly string animationClipExtension = ".anim";
        private static readonly string controllerExtension = ".controller";
        private static readonly string materialExtension = ".mat";
        private static readonly string meshExtension = ".fbx";
        private static readonly string textureExtension = ".png";

        /// <summary>
        /// 資産の読み込みを行います。
        /// </summary>
        /// <param name="format">エフェクトのフォーマット</param>
        /// <param name="effectId">エフェクトのID</param>
        /// <param name="lifetime">読み込む資産のライフタイム</param>
        /// <param name="category">LoadQueueでのカテゴリ</param>
        /// <param name="priority">Synchronousを指定すると同期ロード、それ以外は非同期ロードになる。</param>
        /// <param name="parent">読み込まれたオブジェクトをつける親</param>
        /// <param name="onSuccess">スポーン成功時に処理する匿名関数。スポーンに使われたオブジェクトがパラメータで渡される</param>
        /// <param name="onFailure">ロード失敗時に処理する匿名関数。</param>
		public static void Load(ResourceFormat format, long effectId, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Daughters.PriorityEnum priority, Transform parent, bool activate, Action<GameObject> onSuccess = null, Action onFailure = null)
		{
            // Resolves the effect's prefab path from its format and id, then picks the blocking or
            // the callback-driven loader. The prefab is only available through onSuccess here,
            // because this overload returns nothing.
            string path = EffectFileSystem.GetPrefabPath(format, effectId);
            // Only Synchronous selects the blocking loader. Every other priority value falls
            // through to LoadAsync and is not passed on, so there is no way to tell Asynchronous
            // apart from any other non-synchronous value.
            if (priority == Daughters.PriorityEnum.Synchronous)
            {
                Load(path, lifetime, category, parent, activate, onSuccess, onFailure);
            }
            else
            {
                LoadAsync(path, lifetime, category, parent, activate, onSuccess, onFailure);
            }
		}

        /// <summary>
        /// 資産の読み込みを行います。
        /// </summary>
        /// <param name="format">エフェクトのフォーマット</param>
        /// <param name="effectId">エフェクトのID</param>
        /// <param name="lifetime">読み込む資産のライフタイム</param>
        /// <param name="category">LoadQueueでのカテゴリ</param>
        /// <param name="parent">読み込まれたオブジェクトをつける親</param>
        /// <param name="onSuccess">スポーン成功時に処理する匿名関数。スポーンに使われたオブジェクトがパラメータで渡される</param>
        /// <param name="onFailure">ロード失敗時に処理する匿名関数。</param>
        public static GameObject Load(ResourceFormat format, long effectId, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Transform parent, bool activate, Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            // Same as the path overload below, but the effect is named by format and id. The
            // spawned object, or null, is handed straight back to the caller.
            var path = EffectFileSystem.GetPrefabPath(format, effectId);
            return Load(path, lifetime, category, parent, activate, onSuccess, onFailure);
        }

        /// <summary>
        /// 資産の読み込みを行います。
        /// </summary>
        /// <param name="path">読み込むファイルのパス</param>
        /// <param name="lifetime">読み込む資産のライフタイム</param>
        /// <param name="category">LoadQueueでのカテゴリ</param>
        /// <param name="parent">読み込まれたオブジェクトをつける親</param>
        /// <param name="onSuccess">スポーン成功時に処理する匿名関数。スポーンに使われたオブジェクトがパラメータで渡される</param>
        /// <param name="onFailure">ロード失敗時に処理する匿名関数。</param>
        public static GameObject Load(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Transform parent, bool activate, Action<GameObject> onSuccess = null, Action onFailure = null)
		{
            // Bundle-format paths need their dependencies loaded first. Any other path is treated
            // as a single poolable resource with no dependency handling.
            if (BundlePathTool.IsBundlePathFormat(path))
            {
                // Returns the five lists in the order clips, controllers, materials, meshes,
                // textures. The named arguments below map Item1 through Item5 to match that order.
                var dependencyTuple = GetDependencyPaths(path);
                // addLoadRequestOnly false makes LoadPrefab spawn the prefab through LoadPoolable,
                // instead of only registering a load request for it.
                var container = new EffectContainer(
                    addLoadRequestOnly: false,
                    animationClipPaths: dependencyTuple.Item1,
                    controllerPaths: dependencyTuple.Item2,
                    prefabPath: path,
                    materialPaths: dependencyTuple.Item3,
                    meshPaths: dependencyTuple.Item4,
                    texturePaths: dependencyTuple.Item5);
                // Dependencies load in the order textures, materials, clips, controllers, meshes.
                // An empty list is skipped, and each loader also returns early once an earlier
                // stage has set LoadFailed.
                if (container.TexturePaths.Count > 0)
                {
                    // Dependencies always load with the Immediate lifetime, whatever lifetime the
                    // caller asked for. Only the prefab below receives the caller's lifetime.
                    LoadTextures(container, Daughters.LifeTimeEnum.Immediate, category, onFailure);
                }
                if (container.MaterialPaths.Count > 0)
                {
                    LoadMaterials(container, Daughters.LifeTimeEnum.Immediate, category, onFailure);
                }
                if (container.AnimationClipPaths.Count > 0)
                {
                    LoadAnimationClips(container, Daughters.LifeTimeEnum.Immediate, category, onFailure);
                }
                if (container.ControllerPaths.Count > 0)
                {
                    LoadControllers(container, Daughters.LifeTimeEnum.Immediate, category, onFailure);
                }
                if (container.MeshPaths.Count > 0)
                {
                    LoadMeshes(container, Daughters.LifeTimeEnum.Immediate, category, onFailure);
                }
                // The prefab loads last. If any dependency failed, LoadPrefab just logs and
                // returns, because onFailure has already been called by CheckFailure.
                LoadPrefab(container, lifetime, category, onSpawnSuccess: onSuccess, onFailure: onFailure, parent: parent, activate: activate);
                // Container.Prefab is set inside LoadPoolable's success callback. The value read
                // here is therefore whatever that callback has stored by the time LoadPoolable
                // returns.
                if (!container.LoadFailed)
                {
                    // Post-processing runs a second time here. LoadPrefab's success callback has
                    // already run it on the same object.
                    LoadPostProcess(container.Prefab);
                    return container.Prefab;
                }
            }
            else
            {
                // Non-bundle path: the whole effect is one poolable object. Success is judged only
                // by a non-null return, and no callbacks are involved.
                var obj = ResourceManagerBridge.LoadPoolable(path, lifetime, category, parent, activate);
                if (obj != null)
                {
                    LoadPostProcess(obj);
                    if (onSuccess != null)
                    {
                        onSuccess(obj);
                    }
                }
                else if (onFailure != null)
                {
                    onFailure();
                }
                // Returns null when the load failed, after calling onFailure if one was given.
                return obj;
            }
            // Reached only on the bundle branch when a stage set LoadFailed. onFailure has already
            // been called once by CheckFailure.
            return null;
		}

        /// <summary>
        /// プレハブをスポーンしないバージョン
        /// </summary>
        /// <param name="format">エフェクトのフォーマット</param>
        /// <param name="effectId">エフェクトのID</param>
        /// <param name="lifetime">資産のライフタイム</param>
        /// <param name="category">LoadQueueでのカテゴリ</param>
        /// <param name="onSuccess">ロード成功時の処理</param>
        /// <param name="onFailure">ロード失敗時の処理</param>
        public static void LoadRequestOnly(ResourceFormat format, long effectId, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<string> onSuccess = null, Action onFailure = null)
        {
            string path = EffectFileSystem.GetPrefabPath(format, effectId);
            LoadRequestOnly(path, lifetime, category, onSuccess, onFailure);
        }

        /// <summary>
        /// Runs the same dependency stages as the blocking Load, but never spawns the prefab. On
        /// success, onSuccess receives the loaded name instead of a GameObject.
        /// </summary>
        public static void LoadRequestOnly(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<string> onSuccess = null, Action onFailure = null)
        {
            if (BundlePathTool.IsBundlePathFormat(path))
            {
                var dependencyTuple = GetDependencyPaths(path);
                // addLoadRequestOnly true sends LoadPrefab down its AddLoadRequest branch, which
                // caches the bundle and marks PrefabLoaded rather than spawning an object.
                var container = new EffectContainer(
                    addLoadRequestOnly: true,
                    animationClipPaths: dependencyTuple.Item1,
                    controllerPaths: dependencyTuple.Item2,
                    prefabPath: path,
                    materialPaths: dependencyTuple.Item3,
                    meshPaths: dependencyTuple.Item4,
                    texturePaths: dependencyTuple.Item5);
                if (container.TexturePaths.Count > 0)
                {
                    LoadTextures(container, Daughters.LifeTimeEnum.Immediate, category, onFailure);
                }
                if (container.MaterialPaths.Count > 0)
                {
                    LoadMaterials(container, Daughters.LifeTimeEnum.Immediate, category, onFailure);
                }
                if (container.AnimationClipPaths.Count > 0)
                {
                    LoadAnimationClips(container, Daughters.LifeTimeEnum.Immediate, category, onFailure);
                }
                if (container.ControllerPaths.Count > 0)
                {
                    LoadControllers(container, Daughters.LifeTimeEnum.Immediate, category, onFailure);
                }
                if (container.MeshPaths.Count > 0)
                {
                    LoadMeshes(container, Daughters.LifeTimeEnum.Immediate, category, onFailure);
                }
                // No parent or activate flag is passed, since nothing is spawned. Success is
                // reported through onAddLoadRequestSuccess with the asset name.
                LoadPrefab(container, lifetime, category, onAddLoadRequestSuccess: onSuccess, onFailure: onFailure);
            }
            else
            {
                try
                {
                    // Non-bundle path: registers one synchronous load request. onSuccess is called
                    // from the request callback with the name that callback supplies.
                    ResourceManager.AddLoadRequest(path, Daughters.PriorityEnum.Synchronous, lifetime, (type, name) =>
                    {
                        if (onSuccess != null)
                        {
                            onSuccess(name);
                        }
                    });
                }
                catch (Exception)
                {
                    // Any exception thrown while the request is being added is turned into a
                    // single onFailure call. Its details are not logged.
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                }
            }
        }

        /// <summary>
        /// 資産の読み込みを行います。
        /// プレハブのロードはすべてのアセットのロードが終わってから、非同期で開始されます
        /// </summary>
        /// <param name="path">読み込むファイルのパス</param>
        /// <param name="lifetime">読み込む資産のライフタイム</param>
        /// <param name="category">LoadQueueでのカテゴリ</param>
        /// <param name="parent">読み込まれたオブジェクトをつける親</param>
        /// <param name="onSuccess">スポーン成功時に処理する匿名関数。スポーンに使われたオブジェクトがパラメータで渡される</param>
        /// <param name="onFailure">ロード失敗時に処理する匿名関数。</param>
        public static void LoadAsync(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Transform parent, bool activate, Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            // The dependency lists are built before the format check below. For a non-bundle path,
            // only container.PrefabPath is used afterwards.
            var dependencyTuple = GetDependencyPaths(path);
            var container = new EffectContainer(
                addLoadRequestOnly: false,
                animationClipPaths: dependencyTuple.Item1,
                controllerPaths: dependencyTuple.Item2,
                prefabPath: path,
                materialPaths: dependencyTuple.Item3,
                meshPaths: dependencyTuple.Item4,
                texturePaths: dependencyTuple.Item5);
            if (BundlePathTool.IsBundlePathFormat(path))
            {
                // Starts the callback chain at the first stage that has paths. Each async stage
                // then starts the next non-empty one when its own category finishes. Example: with
                // no textures or materials but two clips, the chain runs clips first, then
                // controllers or meshes, then the prefab.
                if (container.TexturePaths.Count > 0)
                {
                    LoadTexturesAsync(container, lifetime, category, onSpawnSuccess: onSuccess, onFailure: onFailure, parent: parent, activate: activate);
                }
                else if (container.MaterialPaths.Count > 0)
                {
                    LoadMaterialsAsync(container, lifetime, category, onSpawnSuccess: onSuccess, onFailure: onFailure, parent: parent, activate: activate);
                }
                else if (container.AnimationClipPaths.Count > 0)
                {
                    LoadAnimationClipsAsync(container, lifetime, category, onSpawnSuccess: onSuccess, onFailure: onFailure, parent: parent, activate: activate);
                }
                else if (container.ControllerPaths.Count > 0)
                {
                    LoadControllersAsync(container, lifetime, category, onSpawnSuccess: onSuccess, onFailure: onFailure, parent: parent, activate: activate);
                }
                else if (container.MeshPaths.Count > 0)
                {
                    LoadMeshesAsync(container, lifetime, category, onSpawnSuccess: onSuccess, onFailure: onFailure, parent: parent, activate: activate);
                }
                else
                {
                    // No dependencies at all, so the prefab load begins at once with the caller's
                    // lifetime.
                    LoadPrefabAsync(container, lifetime, category, onSpawnSuccess: onSuccess, onFailure: onFailure, parent: parent, activate: activate);
                }
            }
            else
            {
                // Non-bundle path: spawns the single poolable object through the bridge.
                // Post-processing runs before onSuccess, so the caller receives an object that has
                // already been processed.
                ResourceManagerBridge.LoadPoolableAsync(container.PrefabPath, lifetime, category, parent, activate, (obj, name) =>
                {
                    LoadPostProcess(obj);
                    if (onSuccess != null)
                    {
                        onSuccess(obj);
                    }
                }, () =>
                {
                    // This failure path calls onFailure directly instead of using CheckFailure, so
                    // LoadFailed on this container is never set.
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                });
            }
        }

        /// <summary>
        /// プレハブをスポーンしないバージョンの非同期ロード
        /// </summary>
        /// <param name="format">エフェクトのフォーマット</param>
        /// <param name="effectId">エフェクトのID</param>
        /// <param name="lifetime">資産のライフタイム</param>
        /// <param name="category">LoadQueueでのカテゴリ</param>
        /// <param name="onSuccess">ロード成功時の処理</param>
        /// <param name="onFailure">ロード失敗時の処理</param>
        public static void LoadAsyncRequestOnly(ResourceFormat format, long effectId, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<string> onSuccess = null, Action onFailure = null)
        {
            string path = EffectFileSystem.GetPrefabPath(format, effectId);
            LoadAsyncRequestOnly(path, lifetime, category, onSuccess, onFailure);
        }

        /// <summary>
        /// プレハブをスポーンしないバージョンの非同期ロード
        /// </summary>
        /// <param name="path">プレハブのパス</param>
        /// <param name="lifetime">資産のライフタイム</param>
        /// <param name="category">LoadQueueでのカテゴリ</param>
        /// <param name="onSuccess">ロード成功時の処理</param>
        /// <param name="onFailure">ロード失敗時の処理</param>
        public static void LoadAsyncRequestOnly(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<string> onSuccess = null, Action onFailure = null)
        {
            // Builds a request-only container. The async stages below will therefore end in
            // LoadPrefabAsync's AddLoadRequest branch instead of a spawn.
            var dependencyTuple = GetDependencyPaths(path);
            var container = new EffectContainer(
                addLoadRequestOnly: true,
                animationClipPaths: dependencyTuple.Item1,
                controllerPaths: dependencyTuple.Item2,
                prefabPath: path,
                materialPaths: dependencyTuple.Item3,
                meshPaths: dependencyTuple.Item4,
                texturePaths: dependencyTuple.Item5);
            // For bundle paths, the chain starts at the first non-empty dependency category,
            // exactly as in LoadAsync, but success is reported with the asset name.
            if (BundlePathTool.IsBundlePathFormat(path))
            {
                if (container.TexturePaths.Count > 0)
                {
                    LoadTexturesAsync(container, lifetime, category, onAddLoadRequestSuccess: onSuccess, onFailure: onFailure);
                }
                else if (container.MaterialPaths.Count > 0)
                {
                    LoadMaterialsAsync(container, lifetime, category, onAddLoadRequestSuccess: onSuccess, onFailure: onFailure);
                }
                else if (container.AnimationClipPaths.Count > 0)
                {
                    LoadAnimationClipsAsync(container, lifetime, category, onAddLoadRequestSuccess: onSuccess, onFailure: onFailure);
                }
                else if (container.ControllerPaths.Count > 0)
                {
                    LoadControllersAsync(container, lifetime, category, onAddLoadRequestSuccess: onSuccess, onFailure: onFailure);
                }
                else if (container.MeshPaths.Count > 0)
                {
                    LoadMeshesAsync(container, lifetime, category, onAddLoadRequestSuccess: onSuccess, onFailure: onFailure);
                }
                else
                {
                    LoadPrefabAsync(container, lifetime, category, onAddLoadRequestSuccess: onSuccess, onFailure: onFailure);
                }
            }
            else
            {
                try
                {
                    // Non-bundle path: the resource is cached synchronously first. The
                    // asynchronous load request is added only from the cache callback, so the
                    // request cannot be made before caching reports back.
                    ResourceManager.CacheAssetBundle(new string[] { path }, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.Immediate, (ctype, cname) =>
                    {
                        ResourceManager.AddLoadRequest(container.PrefabPath, Daughters.PriorityEnum.Asynchronous, lifetime, (type, name) =>
                        {
                            if (onSuccess != null)
                            {
                                onSuccess(name);
                            }
                        });
                    });
                }
                catch (Exception)
                {
                    // Only exceptions raised while the cache call itself runs land here. Nothing
                    // is reported if the later asynchronous request never calls back.
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                }
            }
        }

        /// <summary>
        /// Shared final step for every object this class spawns or returns. It only calls
        /// ResetShaderForEditor on the object.
        /// </summary>
        public static void LoadPostProcess(GameObject obj)
        {
            Jalvezo.Utils.Unity.ResetShaderForEditor(obj);
        }

        /// <summary>
        /// Looks up the bundle behind path in AssetBundleMasterCache and turns its comma-separated
        /// dependencies field into bundle-format paths, grouped by asset type.
        /// </summary>
        private static Jackpot.Tuple<List<string>, List<string>, List<string>, List<string>, List<string>> GetDependencyPaths(string path)
        {
            var bundleName = BundlePathTool.ExtractAssetBundleName(path);
            var assetBundleMaster = AssetBundleMasterCache.Instance.GetByAssetBundleName(bundleName);
            // RemoveEmptyEntries drops blanks, so "a,,b" yields two ids. An empty but non-null
            // field gives an empty array rather than null, so it reaches the loop below, which
            // then adds nothing.
            var dependencies = assetBundleMaster.dependencies != null ? assetBundleMaster.dependencies.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries) : null;
            if (dependencies == null)
            {
                // A null dependencies field yields five empty lists. Callers then load only the
                // prefab.
                return new Jackpot.Tuple<List<string>, List<string>, List<string>, List<string>, List<string>>(new List<string>(), new List<string>(), new List<string>(), new List<string>(), new List<string>());
            }

            var animationClipPaths = new List<string>();
            var controllerPaths = new List<string>();
            var materialPaths = new List<string>();
            var meshPaths = new List<string>();
            var texturePaths = new List<string>();

            // The split ids are resolved to master records. Each record's asset_bundle_name
            // decides which list its path goes into.
            var dependencyAssets = AssetBundleMasterCache.Instance.GetByIds(dependencies);
            foreach (var asset in dependencyAssets)
            {
                // The last suffix is stripped first and the one before it is used. Example: for
                // "fx/glow.mat.x", the name without extension is "glow.mat", so the extension is
                // ".mat". Lowercasing lets ".PNG" match textureExtension.
                var extension = System.IO.Path.GetExtension(System.IO.Path.GetFileNameWithoutExtension(asset.asset_bundle_name)).ToLower();
                if (extension == animationClipExtension)
                {
                    animationClipPaths.Add(BundlePathTool.AssetBundleName2BundlePathFormat(asset.asset_bundle_name));
                }
                else if (extension == controllerExtension)
                {
                    controllerPaths.Add(BundlePathTool.AssetBundleName2BundlePathFormat(asset.asset_bundle_name));
                }
                else if (extension == materialExtension)
                {
                    materialPaths.Add(BundlePathTool.AssetBundleName2BundlePathFormat(asset.asset_bundle_name));
                }
                else if (extension == meshExtension)
                {
                    meshPaths.Add(BundlePathTool.AssetBundleName2BundlePathFormat(asset.asset_bundle_name));
                }
                else if (extension == textureExtension)
                {
                    texturePaths.Add(BundlePathTool.AssetBundleName2BundlePathFormat(asset.asset_bundle_name));
                }
            }
            // The order here (clips, controllers, materials, meshes, textures) is what every
            // EffectContainer construction relies on when it reads Item1 to Item5.
            return new Jackpot.Tuple<List<string>, List<string>, List<string>, List<string>, List<string>>(animationClipPaths, controllerPaths, materialPaths, meshPaths, texturePaths);
        }

        /// <summary>
        /// The blocking stages share one pattern. Skip with a warning if an earlier stage already
        /// failed, hand the paths to the bridge, store each loaded asset in the container, and
        /// route any failure through CheckFailure.
        /// </summary>
        private static void LoadAnimationClips(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action onFailure = null)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadAnimationClips: skipped loading due to failed flag is already true. paths = {0}", string.Join(",", container.AnimationClipPaths.ToArray())));
                return;
            }

            // This is the only stage that removes duplicate paths before requesting them. The
            // async clip stage passes the list unchanged.
            ResourceManagerBridge.LoadUnique<AnimationClip>(container.AnimationClipPaths.Distinct().ToList(),
                lifetime,
                category,
                (obj, name) =>
                {
                    container.SetAnimationClip(name, obj);
                },
                () =>
                {
                    // Marks the whole effect as failed. That stops the controller, mesh and prefab
                    // stages that follow, and onFailure is called only if no earlier stage has
                    // called it already.
                    CheckFailure(container, onFailure);
                });
        }

        private static void LoadControllers(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action onFailure = null)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadControllers: skipped loading due to failed flag is already true. path = {0}", string.Join(",", container.ControllerPaths.ToArray())));
                return;
            }

            // Controllers are requested as RuntimeAnimatorController and stored by name through
            // SetController.
            ResourceManagerBridge.LoadUnique<RuntimeAnimatorController>(
                container.ControllerPaths,
                lifetime,
                category,
                (obj, name) =>
                {
                    container.SetController(name, obj);
                },
                () =>
                {
                    CheckFailure(container, onFailure);
                });
        }

        private static void LoadMaterials(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action onFailure = null)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadMaterials: skipped loading due to failed flag is already true. paths = {0}", string.Join(",", container.MaterialPaths.ToArray())));
                return;
            }

            ResourceManagerBridge.LoadUnique<Material>(
                container.MaterialPaths,
                lifetime,
                category,
                (obj, name) =>
                {
                    container.SetMaterial(name, obj);
                },
                () =>
                {
                    CheckFailure(container, onFailure);
                });
        }

        private static void LoadMeshes(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action onFailure = null)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadMeshes: skipped loading due to failed flag is already true. path = {0}", string.Join(",", container.MeshPaths.ToArray())));
                return;
            }

            // Mesh dependencies come from .fbx entries and load as GameObject, not as Mesh.
            ResourceManagerBridge.LoadUnique<GameObject>(
                container.MeshPaths,
                lifetime,
                category,
                (obj, name) =>
                {
                    container.SetMesh(name, obj);
                },
                () =>
                {
                    CheckFailure(container, onFailure);
                });
        }

        /// <summary>
        /// Final stage of the blocking paths. It either spawns the prefab under parent or only
        /// registers a load request, depending on container.AddLoadRequestOnly.
        /// </summary>
        private static void LoadPrefab(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSpawnSuccess = null, Action<string> onAddLoadRequestSuccess = null, Action onFailure = null, Transform parent = null, bool activate = false)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadPrefab: skipped loading due to failed flag is already true. path = {0}", container.PrefabPath));
                return;
            }

            // Request-only mode: no object is spawned. PrefabLoaded is set and the asset name is
            // reported once the request calls back.
            if (container.AddLoadRequestOnly)
            {
                try
                {
                    if (BundlePathTool.IsBundlePathFormat(container.PrefabPath))
                    {
                        var bundleName = BundlePathTool.ExtractAssetBundleName(container.PrefabPath);
                        // The prefab's own bundle is cached synchronously, with no callback,
                        // before the request is added. The request therefore follows a completed
                        // cache call.
                        ResourceManager.CacheAssetBundle(new string[] { bundleName }, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.Immediate, null);
                    }
                    ResourceManager.AddLoadRequest(container.PrefabPath, Daughters.PriorityEnum.Synchronous, lifetime, (obj, name) =>
                    {
                        container.PrefabLoaded = true;
                        if (onAddLoadRequestSuccess != null)
                        {
                            onAddLoadRequestSuccess(name);
                        }
                    });
                }
                catch (Exception)
                {
                    // An exception from caching or from adding the request fails the effect
                    // through CheckFailure. That keeps onFailure to a single call.
                    CheckFailure(container, onFailure);
                }
            }
            else
            {
                // Spawn mode: the prefab is loaded with the caller's lifetime and attached to
                // parent. activate is passed through to the bridge.
                ResourceManagerBridge.LoadPoolable(
                    container.PrefabPath,
                    lifetime,
                    category,
                    parent,
                    activate,
                    (obj, name) =>
                    {
                        // The prefab is stored on the container before post-processing and before
                        // the caller's callback. Load reads container.Prefab after LoadPrefab
                        // returns.
                        container.SetPrefab(obj);
                        LoadPostProcess(obj);
                        if (onSpawnSuccess != null)
                        {
                            onSpawnSuccess(obj);
                        }
                    },
                    () =>
                    {
                        CheckFailure(container, onFailure);
                    });
            }
        }

        /// <summary>
        /// Textures are the first blocking stage, so LoadFailed can only have been set here by
        /// another operation on the same container.
        /// </summary>
        private static void LoadTextures(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action onFailure = null)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadTextures: skipped loading due to failed flag is already true. paths = {0}", string.Join(",", container.TexturePaths.ToArray())));
                return;
            }

            ResourceManagerBridge.LoadUnique<Texture2D>(
                container.TexturePaths,
                lifetime,
                category,
                (obj, name) =>
                {
                    container.SetTexture(name, obj);
                },
                () =>
                {
                    CheckFailure(container, onFailure);
                });
        }

        /// <summary>
        /// Async stages run one after another. A stage starts the next one only from its success
        /// callback, once the container reports that its category is complete.
        /// </summary>
        private static void LoadAnimationClipsAsync(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSpawnSuccess = null, Action<string> onAddLoadRequestSuccess = null, Action onFailure = null, Transform parent = null, bool activate = false)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadAnimationClipsAsync: skipped loading due to failed flag is already true. paths = {0}", string.Join(",", container.AnimationClipPaths.ToArray())));
                return;
            }

            // Async dependencies also use the Immediate lifetime. The caller's lifetime is passed
            // along unchanged until it reaches LoadPrefabAsync.
            ResourceManagerBridge.LoadUniqueAsync<AnimationClip>(
                container.AnimationClipPaths,
                Daughters.LifeTimeEnum.Immediate,
                category,
                (obj, name) =>
                {
                    container.SetAnimationClip(name, obj);
                    // The next stage starts only when the container reports that every clip has
                    // been set. If a clip fails, CheckFailure sets LoadFailed and the later
                    // stages' guards stop the chain.
                    if (container.AnimationClipsLoadCompleted)
                    {
                        if (container.ControllerPaths.Count > 0)
                        {
                            // After clips, the chain skips empty categories: controllers if any,
                            // otherwise meshes if any, otherwise straight to the prefab.
                            LoadControllersAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                        else if (container.MeshPaths.Count > 0)
                        {
                            LoadMeshesAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                        else
                        {
                            LoadPrefabAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                    }
                },
                () =>
                {
                    CheckFailure(container, onFailure);
                });
        }

        /// <summary>
        /// Async controller stage. It is entered from the texture, material or clip stage, or first
        /// from LoadAsync when nothing earlier exists.
        /// </summary>
        private static void LoadControllersAsync(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSpawnSuccess = null, Action<string> onAddLoadRequestSuccess = null, Action onFailure = null, Transform parent = null, bool activate = false)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadControllerAsync: skipped loading due to failed flag is already true. path = {0}", string.Join(",", container.ControllerPaths.ToArray())));
                return;
            }

            ResourceManagerBridge.LoadUniqueAsync<RuntimeAnimatorController>(
                container.ControllerPaths,
                Daughters.LifeTimeEnum.Immediate,
                category,
                (obj, name) =>
                {
                    container.SetController(name, obj);
                    // Once all controllers are stored, the chain moves to meshes, or directly to
                    // the prefab when the effect has no meshes.
                    if (container.ControllersLoadCompleted)
                    {
                        if (container.MeshPaths.Count > 0)
                        {
                            LoadMeshesAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                        else
                        {
                            LoadPrefabAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                    }
                },
                () =>
                {
                    CheckFailure(container, onFailure);
                });
        }

        /// <summary>
        /// Async material stage. It runs after textures, or first when the effect has no textures.
        /// </summary>
        private static void LoadMaterialsAsync(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSpawnSuccess = null, Action<string> onAddLoadRequestSuccess = null, Action onFailure = null, Transform parent = null, bool activate = false)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadMaterialsAsync: skipped loading due to failed flag is already true. paths = {0}", string.Join(",", container.MaterialPaths.ToArray())));
                return;
            }

            ResourceManagerBridge.LoadUniqueAsync<Material>(
                container.MaterialPaths,
                Daughters.LifeTimeEnum.Immediate,
                category,
                (obj, name) =>
                {
                    container.SetMaterial(name, obj);
                    // When the last material is stored, the next non-empty stage is chosen in the
                    // fixed order clips, controllers, meshes, prefab.
                    if (container.MaterialsLoadCompleted)
                    {
                        if (container.AnimationClipPaths.Count > 0)
                        {
                            LoadAnimationClipsAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                        else if (container.ControllerPaths.Count > 0)
                        {
                            LoadControllersAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                        else if (container.MeshPaths.Count > 0)
                        {
                            LoadMeshesAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                        else
                        {
                            LoadPrefabAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                    }
                },
                () =>
                {
                    CheckFailure(container, onFailure);
                });
        }

        /// <summary>
        /// Async mesh stage. It is always the last dependency stage before the prefab.
        /// </summary>
        private static void LoadMeshesAsync(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSpawnSuccess = null, Action<string> onAddLoadRequestSuccess = null, Action onFailure = null, Transform parent = null, bool activate = false)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadMeshesAsync: skipped loading due to failed flag is already true. path = {0}", string.Join(",", container.MeshPaths.ToArray())));
                return;
            }

            ResourceManagerBridge.LoadUniqueAsync<GameObject>(
                container.MeshPaths,
                Daughters.LifeTimeEnum.Immediate,
                category,
                (obj, name) =>
                {
                    container.SetMesh(name, obj);
                    // Meshes are the final dependency category, so completing them always leads to
                    // the prefab stage.
                    if (container.MeshesLoadCompleted)
                    {
                        LoadPrefabAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                    }
                },
                () =>
                {
                    CheckFailure(container, onFailure);
                });
        }

        /// <summary>
        /// End of the async chain. It is reached only after every non-empty dependency category has
        /// reported completion, or at once when there are none.
        /// </summary>
        private static void LoadPrefabAsync(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSpawnSuccess = null, Action<string> onAddLoadRequestSuccess = null, Action onFailure = null, Transform parent = null, bool activate = false)
        {
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadPrefabAsync: skipped loading due to failed flag is already true. path = {0}", container.PrefabPath));
                return;
            }

            // Request-only mode: the prefab is registered rather than spawned, and the caller gets
            // the asset name instead of an object.
            if (container.AddLoadRequestOnly)
            {
                try
                {
                    if (BundlePathTool.IsBundlePathFormat(container.PrefabPath))
                    {
                        var bundleName = BundlePathTool.ExtractAssetBundleName(container.PrefabPath);
                        // For bundle paths, the bundle is cached synchronously, and the
                        // asynchronous request is added only from the cache callback. This keeps
                        // the request from being issued before caching reports back.
                        ResourceManager.CacheAssetBundle(new string[] { bundleName }, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.Immediate, (ctype, cname) =>
                        {
                            ResourceManager.AddLoadRequest(container.PrefabPath, Daughters.PriorityEnum.Asynchronous, lifetime, (obj, name) =>
                            {
                                container.PrefabLoaded = true;
                                if (onAddLoadRequestSuccess != null)
                                {
                                    onAddLoadRequestSuccess(name);
                                }
                            });
                        });
                    }
                    else
                    {
                        // A non-bundle prefab path needs no caching step, so the asynchronous
                        // request is added directly.
                        ResourceManager.AddLoadRequest(container.PrefabPath, Daughters.PriorityEnum.Asynchronous, lifetime, (obj, name) =>
                        {
                            container.PrefabLoaded = true;
                            if (onAddLoadRequestSuccess != null)
                            {
                                onAddLoadRequestSuccess(name);
                            }
                        });
                    }
                }
                catch (Exception)
                {
                    // Catches only exceptions thrown while these calls run. A failure raised later
                    // inside an asynchronous callback does not reach this handler.
                    CheckFailure(container, onFailure);
                }
            }
            else
            {
                // Spawn mode: the prefab loads asynchronously with the caller's lifetime under
                // parent. The container is updated, post-processing runs, and then the caller is
                // notified.
                ResourceManagerBridge.LoadPoolableAsync(
                    container.PrefabPath,
                    lifetime,
                    category,
                    parent,
                    activate,
                    (obj, name) =>
                    {
                        // SetPrefab runs before the caller's callback, so container.Prefab is
                        // already filled when onSpawnSuccess receives the object.
                        container.SetPrefab(obj);
                        LoadPostProcess(obj);
                        if (onSpawnSuccess != null)
                        {
                            onSpawnSuccess(obj);
                        }
                    },
                    () =>
                    {
                        CheckFailure(container, onFailure);
                    });
            }
        }

        /// <summary>
        /// First stage of the asynchronous chain whenever textures exist. Dependencies load with the
        /// Immediate lifetime; the lifetime passed in is forwarded for the prefab.
        /// </summary>
        private static void LoadTexturesAsync(EffectContainer container, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<GameObject> onSpawnSuccess = null, Action<string> onAddLoadRequestSuccess = null, Action onFailure = null, Transform parent = null, bool activate = false)
        {
            // A failed flag here can only come from an earlier operation on the same container,
            // since textures head the chain.
            if (container.LoadFailed)
            {
                Debug.LogWarning(string.Format("EffectLoader.LoadTextureAsync: skipped loading due to failed flag is already true. path = {0}", string.Join(",", container.TexturePaths.ToArray())));
                return;
            }

            ResourceManagerBridge.LoadUniqueAsync<Texture2D>(
                container.TexturePaths,
                Daughters.LifeTimeEnum.Immediate,
                category,
                (obj, name) =>
                {
                    container.SetTexture(name, obj);
                    // Once all textures are stored, the next stage is the first non-empty one
                    // among materials, clips, controllers and meshes, or the prefab if none
                    // remain.
                    if (container.TexturesLoadCompleted)
                    {
                        if (container.MaterialPaths.Count > 0)
                        {
                            LoadMaterialsAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                        else if (container.AnimationClipPaths.Count > 0)
                        {
                            LoadAnimationClipsAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                        else if (container.ControllerPaths.Count > 0)
                        {
                            LoadControllersAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                        else if (container.MeshPaths.Count > 0)
                        {
                            LoadMeshesAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                        else
                        {
                            LoadPrefabAsync(container, lifetime, category, onSpawnSuccess, onAddLoadRequestSuccess, onFailure, parent, activate);
                        }
                    }
                },
                () =>
                {
                    CheckFailure(container, onFailure);
                });
        }

        /// <summary>
        /// Makes failure handling happen once per effect. The first call sets LoadFailed, logs the
        /// effect id derived from the prefab path and calls onFailure. Any later call does nothing.
        /// </summary>
        private static void CheckFailure(EffectContainer container, Action onFailure = null)
        {
            // Several stages or assets can fail for one container. Without this check, onFailure
            // would run once per failure instead of once per effect.
            if (!container.LoadFailed)
            {
                container.LoadFailed = true;
                Debug.LogWarning(string.Format("EffectLoader.CheckFailuer: effect load failed. ID = {0}", EffectFileSystem.GetIdByPath(container.PrefabPath)));
                if (onFailure != null)
                {
                    onFailure();
                }
            }
        }
	}
}
