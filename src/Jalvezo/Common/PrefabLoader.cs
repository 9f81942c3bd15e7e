/*
 * Loads prefab GameObjects through ResourceManagerBridge. A priority value picks the synchronous
 * or asynchronous path, and each loaded object gets its shaders reset and is reported through
 * optional success and failure callbacks. The tutorial variants first resolve a file name to a
 * path. For bundle-format paths they look up the prefab's dependency records and load the texture
 * bundles among them before the prefab itself. Synchronous loads return the object, or null on
 * failure; asynchronous ones report only through the callbacks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Jalvezo.Utils;
using Peldaria;

namespace Jalvezo.Common
{
	public static class PrefabLoader {
		/// <summary>
		/// Compared against the inner extension of a dependency's bundle name, after lowercasing.
		/// </summary>
		private static readonly string textureExtension = ".png";

		/// <summary>
		/// Load the specified path, lifetime, category and parent.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="lifetime">Lifetime.</param>
		/// <param name="category">Category.</param>
		/// <param name="priority">synchronous or asynchronous</param>
		/// <param name="parent">Parent.</param>
		/// <param name="activate">activate GameObject or not</param>
		/// <param name="onSuccess">load success callback with GameObject</param>
		/// <param name="onFailure">load failure callback</param>
		public static void Load(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Daughters.PriorityEnum priority, UnityEngine.Transform parent, bool activate = true, Action<UnityEngine.GameObject> onSuccess = null, Action onFailure = null)
		{
			// Synchronous priority goes to the returning Load overload; every other value goes to
			// LoadAsync.
			if (priority == Daughters.PriorityEnum.Synchronous) {
				PrefabLoader.Load (path, lifetime, category, parent, activate, onSuccess, onFailure);
			} else {
				PrefabLoader.LoadAsync (path, lifetime, category, parent, activate, onSuccess, onFailure);
			}
		}

		public static void LoadTutorial(ResourceFormat format, string fileName, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Daughters.PriorityEnum priority, UnityEngine.Transform parent, bool activate = true, Action<UnityEngine.GameObject> onSuccess = null, Action onFailure = null)
		{
			// The path is resolved here, so both tutorial loaders below receive a full path.
			var path = PrefabFileSystem.GetTutorialPrefabPath (format, fileName);
			if (priority == Daughters.PriorityEnum.Synchronous) {
				PrefabLoader.LoadTutorial (path, lifetime, category, parent, activate, onSuccess, onFailure);
			} else {
				PrefabLoader.LoadTutorialAsync (path, lifetime, category, parent, activate, onSuccess, onFailure);
			}
		}

		/// <summary>
		/// Load the specified path, lifetime, category and parent.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="lifetime">lifetime</param>
		/// <param name="category">category</param>
		/// <param name="parent">parent</param>
		/// <param name="activate">activate GameObject or not</param>
		/// <param name="onSuccess">load success callback with GameObject</param>
		/// <param name="onFailure">load failure callback</param>
		public static UnityEngine.GameObject Load(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, UnityEngine.Transform parent, bool activate = true, Action<UnityEngine.GameObject> onSuccess = null, Action onFailure = null)
		{
			// The bridge returns null both when spawning threw and when it produced null, so both
			// cases reach onFailure.
			UnityEngine.GameObject go = ResourceManagerBridge.LoadPoolable (path, lifetime, category, parent, activate);

			if (go != null) {
				Unity.ResetShaderForEditor (go);

				if (onSuccess != null) {
					onSuccess (go);
				}

			} else if (onFailure != null) {
				onFailure ();
			}

			return go;
		}

		public static UnityEngine.GameObject LoadTutorial(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, UnityEngine.Transform parent, bool activate, Action<UnityEngine.GameObject> onSuccess = null, Action onFailure = null)
		{
			// Paths not in bundle format skip the dependency lookup and fall through to the plain
			// Load.
			if (BundlePathTool.IsBundlePathFormat (path)) {
				AssetBundleMaster prefabMaster = AssetBundleMasterCache.Instance.GetByAssetBundleName (BundlePathTool.ExtractAssetBundleName(path));
				// The comma-separated dependency list is split with empty entries dropped; a null
				// list means no dependencies.
				string[] prefabDependencies = (prefabMaster.dependencies != null) ? prefabMaster.dependencies.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries) : null;

				List<string> texDependencyAssetBundleNames = new List<string> ();
				if (prefabDependencies != null) {
					IEnumerable<AssetBundleMaster> dependencyMasters = AssetBundleMasterCache.Instance.GetByIds (prefabDependencies);
					foreach (AssetBundleMaster dependencyMaster in dependencyMasters) {
						// The bundle name's last extension is stripped before the next one is
						// read, so a name like x.png.y yields .png; ToLower makes the match
						// case-insensitive.
						string ext = Path.GetExtension(Path.GetFileNameWithoutExtension(dependencyMaster.asset_bundle_name)).ToLower();
						if (ext == textureExtension) {
							texDependencyAssetBundleNames.Add (dependencyMaster.asset_bundle_name);
						}
					}
				}

				foreach (string texDependencyAssetBundleName in texDependencyAssetBundleNames) {
					// Textures load one by one before the prefab, each also given this method's
					// onFailure; the prefab is loaded afterwards whatever the texture results
					// were.
					TextureLoader.Load (BundlePathTool.AssetBundleName2BundlePathFormat(texDependencyAssetBundleName), lifetime, category, null, onFailure);
				}

				UnityEngine.Debug.Log (path);

				UnityEngine.GameObject go = ResourceManagerBridge.LoadPoolable (path, lifetime, category, parent, activate);

				if (go != null) {
					Unity.ResetShaderForEditor (go);

					if (onSuccess != null) {
						onSuccess (go);
					}
				} else if (onFailure != null) {
					onFailure ();
				} 

				return go;
			} else {
				return Load (path, lifetime, category, parent, activate, onSuccess, onFailure);
			}
		}

		/// <summary>
		/// Loads the asynchronous.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="lifetime">Lifetime.</param>
		/// <param name="category">Category.</param>
		/// <param name="parent">Parent.</param>
		/// <param name="activate">activate GameObject or not</param>
		/// <param name="onSuccess">load success callback with GameObject</param>
		/// <param name="onFailure">load failure callback</param>
		public static void LoadAsync(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, UnityEngine.Transform parent, bool activate, Action<UnityEngine.GameObject> onSuccess = null, Action onFailure = null)
		{
			// The shader reset and onSuccess run in the bridge's completion callback; onFailure
			// runs when the bridge catches an exception.
			ResourceManagerBridge.LoadPoolableAsync (path, lifetime, category, parent, activate,
				(obj, name) => {
					Unity.ResetShaderForEditor (obj);

					if (onSuccess != null) {
						onSuccess (obj);
					}
				},

				() => {
					if (onFailure != null) {
						onFailure ();
					}
				}
			);
		}

		public static void LoadTutorialAsync(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, UnityEngine.Transform parent, bool activate, Action<UnityEngine.GameObject> onSuccess = null, Action onFailure = null)
		{
			if (BundlePathTool.IsBundlePathFormat (path)) {
				AssetBundleMaster prefabMaster = AssetBundleMasterCache.Instance.GetByAssetBundleName (BundlePathTool.ExtractAssetBundleName(path));
				string[] prefabDependencies = (prefabMaster.dependencies != null) ? prefabMaster.dependencies.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries) : null;

				List<string> texDependencyAssetBundleNames = new List<string> ();
				if (prefabDependencies != null) {
					IEnumerable<AssetBundleMaster> dependencyMasters = AssetBundleMasterCache.Instance.GetByIds (prefabDependencies);
					foreach (AssetBundleMaster dependencyMaster in dependencyMasters) {
						string ext = Path.GetExtension(Path.GetFileNameWithoutExtension(dependencyMaster.asset_bundle_name)).ToLower();
						if(ext == textureExtension) {
							texDependencyAssetBundleNames.Add (dependencyMaster.asset_bundle_name);
						}
					}
				}

				// One slot per texture path, null until that texture arrives; Dictionary.Add
				// throws if two dependencies give the same path.
				var texObjs = new Dictionary<string, UnityEngine.Texture2D>();
				foreach (string texDependencyAssetBundleName in texDependencyAssetBundleNames) {
					texObjs.Add (BundlePathTool.AssetBundleName2BundlePathFormat(texDependencyAssetBundleName), null);
				}

				// With no texture dependencies, the prefab is requested right away.
				if (texObjs.Count == 0) {
					LoadAsync (path, lifetime, category, parent, activate, onSuccess, onFailure);
					return;
				}

				foreach (string texDependencyAssetBundleName in texDependencyAssetBundleNames) {
					ResourceManagerBridge.LoadUniqueAsync<UnityEngine.Texture2D> (BundlePathTool.AssetBundleName2BundlePathFormat(texDependencyAssetBundleName), lifetime, category,
						(texObj, texName) => {
							// The returned name is used as the key, so it must match the requested
							// bundle path. The texture that fills the last empty slot starts the
							// prefab load, and a texture that arrives as null leaves its slot
							// empty, so the prefab is never requested.
							texObjs[texName] = texObj;
							if (texObjs.All(kv => kv.Value != null)) {
								ResourceManagerBridge.LoadPoolableAsync (path, lifetime, category, parent, activate,
									(prefabObj, prefabName) => {
										Unity.ResetShaderForEditor (prefabObj);

										if (onSuccess != null) {
											onSuccess (prefabObj);
										}
									},

									() => {
										if (onFailure != null) {
											onFailure ();
										}
									}
								);
							}
						},
						
						() => {
							// A failed texture calls onFailure and leaves its slot null, so the
							// prefab is not loaded.
							if (onFailure != null) {
								onFailure ();
							}
						}
					);
				}
			} else {
				LoadAsync (path, lifetime, category, parent, activate, onSuccess, onFailure);
			}
		}
	}
}
