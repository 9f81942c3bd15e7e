/*
 * Wraps ResourceManager load and download calls with per-path callbacks and error handling.
 * Synchronous loads first cache any bundle-format paths with Immediate lifetime and queue a
 * synchronous load request. They then spawn pooled GameObjects or fetch unique assets path by path
 * and collect the results in a dictionary keyed by path. Asynchronous loads queue the request and
 * do the spawn or fetch inside its completion callback. Single-path overloads wrap their list
 * versions, and the download wrapper reports bundles that need no download as complete at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Jalvezo.Utils;

namespace Jalvezo.Common
{
	public static class ResourceManagerBridge {

		// load multiple resources using Resource.LoadPoolable()
		public static Dictionary<string, GameObject> LoadPoolable(List<string> paths, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Transform parent = null, bool activate = false, Action<GameObject, string> onSuccess = null, Action onFailure = null)
		{
			var prefabObjs = new Dictionary<string, GameObject> ();

			var assetBundleNames = new List<string> ();
			// Only bundle-format paths name an asset bundle; they are cached synchronously with
			// Immediate lifetime, which ResourceManager.KillByLifetime(Immediate) releases.
			foreach(var abn in paths.Where(p => BundlePathTool.IsBundlePathFormat(p))) {
				assetBundleNames.Add (BundlePathTool.ExtractAssetBundleName(abn));
			}
			if (assetBundleNames.Count > 0) {
				ResourceManager.CacheAssetBundle (assetBundleNames, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.Immediate);
			}

			ResourceManager.AddLoadRequest (paths, Daughters.PriorityEnum.Synchronous, lifetime);

			foreach (string path in paths) {
				try {
					// Each path is spawned separately, so a failing path logs and calls onFailure
					// without stopping the rest, and it is left out of the result.
					GameObject go = ResourceManager.Spawn (path, parent, category, activate);
					// A path listed twice is spawned twice and calls onSuccess each time, but the
					// dictionary keeps the first object.
					if (!prefabObjs.ContainsKey (path)) {
						prefabObjs.Add (path, go);
					}
				
					if (onSuccess != null) {
						onSuccess (go, path);
					}
				} catch (Exception e) {
					if (onFailure != null) {
						onFailure ();
					}
					Debug.LogError (string.Format ("ResourceManagerBridge.LoadPoolable: exception occurred. name = {0}, message = {1}", path, e.Message));
				}

			}

			return prefabObjs;
		}

		// load a single resource using ResourceManagerBridge.LoadPoolable()
		public static GameObject LoadPoolable(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category = Daughters.CategoryEnum.None, Transform parent = null, bool activate = false, Action<GameObject, string> onSuccess = null, Action onFailure = null)
		{
			Dictionary<string, GameObject> prefabObjs = ResourceManagerBridge.LoadPoolable (new List<string>(){path}, lifetime, category, parent, activate, onSuccess, onFailure);
			// A missing key means the spawn threw, and this overload returns null for it.
			return prefabObjs.ContainsKey (path) ? prefabObjs [path] : null;
		}

		// load multiple resources using ResourceManager.Get<T>()
		public static Dictionary<string, T> LoadUnique<T>(List<string> paths, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category = Daughters.CategoryEnum.None, Action<T, string> onSuccess = null, Action onFailure = null) where T : UnityEngine.Object
		{
			var objs = new Dictionary<string, T> ();

			var assetBundleNames = new List<string> ();
			foreach(var abn in paths.Where(p => BundlePathTool.IsBundlePathFormat(p))) {
				assetBundleNames.Add (BundlePathTool.ExtractAssetBundleName(abn));
			}
			if (assetBundleNames.Count > 0) {
				ResourceManager.CacheAssetBundle (assetBundleNames, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.Immediate);
			}

			ResourceManager.AddLoadRequest<T> (paths, Daughters.PriorityEnum.Synchronous, lifetime);

			foreach (string path in paths) {
				try {
					// Same per-path rules as LoadPoolable, with ResourceManager.Get in place of
					// Spawn.
					T obj = ResourceManager.Get<T>(path, category);
					if (!objs.ContainsKey (path)) {
						objs.Add (path, obj);
					}

					if (onSuccess != null) {
						onSuccess (obj, path);
					}
				} catch (Exception e) {
					if (onFailure != null) {
						onFailure ();
					}
					Debug.LogError (string.Format ("ResourceManagerBridge.LoadUnique: exception occurred. name = {0}, message = {1}", path, e.Message));
				}
			}

			return objs;
		}

		// load a single resource using ResourceManagerBridge.LoadUnique()
		public static T LoadUnique<T>(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category = Daughters.CategoryEnum.None, Action<T, string> onSuccess = null, Action onFailure = null) where T : UnityEngine.Object
		{
			Dictionary<string, T> objs = ResourceManagerBridge.LoadUnique<T>(new List<string>(){path}, lifetime, category, onSuccess, onFailure);
			return objs.ContainsKey (path) ? objs [path] : null;
		}

		// load multiple resources using LoadPoolable()
		public static void LoadPoolableAsync(List<string> paths, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category = Daughters.CategoryEnum.None, Transform parent = null, bool activate = false, Action<GameObject, string> onSuccess = null, Action onFailure = null)
		{
			// There is no bundle caching step here; the request callback receives each loaded name
			// and spawns it, catching exceptions per name as the synchronous version does.
			ResourceManager.AddLoadRequest (paths, Daughters.PriorityEnum.Asynchronous, lifetime, (type, name) => {
				try {
					var obj = ResourceManager.Spawn (name, parent, category, activate);
					if (onSuccess != null) {
						onSuccess (obj, name);
					}
				} catch (Exception e) {
					if (onFailure != null) {
						onFailure ();
					}
					Debug.LogError (string.Format ("ResourceManagerBridge.LoadPoolableAsync: exception occurred. name = {0}, message = {1}", name, e.Message));
				}
			});
		}

		// load a single resource using LoadPoolableAsync()
		public static void LoadPoolableAsync(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category = Daughters.CategoryEnum.None, Transform parent = null, bool activate = false, Action<GameObject, string> onSuccess = null, Action onFailure = null)
		{
			ResourceManagerBridge.LoadPoolableAsync (new List<string>(){path}, lifetime, category, parent, activate, onSuccess, onFailure);
		}

		// load multiple resources using LoadUnique()
		public static void LoadUniqueAsync<T>(List<string> paths, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category = Daughters.CategoryEnum.None, Action<T, string> onSuccess = null, Action onFailure = null) where T : UnityEngine.Object
		{
			// The fetch happens when the request reports the name loaded, and onSuccess receives
			// that name, which PrefabLoader uses as a dictionary key.
			ResourceManager.AddLoadRequest<T>(paths, Daughters.PriorityEnum.Asynchronous, lifetime, (type, name) =>  {
				try {
					var obj = ResourceManager.Get<T>(name, category);
					if (onSuccess != null) {
						onSuccess(obj, name);
					}
				} catch (Exception e) {
					if (onFailure != null) {
						onFailure ();
					}
					Debug.LogError (string.Format ("ResourceManagerBridge.LoadUniqueAsync: exception occurred. name = {0}, message = {1}", name, e.Message));
				}
			});
		}

		// load a single resource using LoadUniqueAsync()
		public static void LoadUniqueAsync<T>(string path, Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, Action<T, string> onSuccess = null, Action onFailure = null) where T : UnityEngine.Object
		{
			ResourceManagerBridge.LoadUniqueAsync<T>(new List<string>(){path}, lifetime, category, onSuccess, onFailure);
		}
			
		// control downloads using ResourceManager.DownloadAssetBundles()
		public static void DownloadAssetBundles(ICollection<string> bundles, Action<long, long, long, int> onProgressChange, Action<string> onDownloadFileCompleted)
		{
			// Bundles missing from the cleaned list are reported complete before any download
			// starts, so callers can see completions during this call; only the cleaned list is
			// downloaded, with progress and completion passed straight through.
			ICollection<string> cleanupBundles = ResourceManager.CleanupDownloadList (bundles);
			foreach(var bundle in bundles) {
				if(!cleanupBundles.Contains (bundle)) {
					onDownloadFileCompleted (bundle);
				}
			}
			ResourceManager.DownloadAssetBundles (cleanupBundles, onProgressChange, onDownloadFileCompleted);
		}
	}
}
