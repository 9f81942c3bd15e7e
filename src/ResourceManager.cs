using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Daughters;
using Jalvezo.Common;

/// <summary>
/// The game's resource manager (the Daughters library; its callers reach it from the global
/// namespace). Loads are requests: a Synchronous one completes inside the call, the others are
/// queued and completed in this object's frame update, in priority order. Loaded assets are
/// cached by path with a lifetime. Prefabs are spawned from pools: Unspawn puts an instance back
/// for the next Spawn of the same path.
/// Assets come through Resources.Load: a bundle-path-format path ("bundle" + separator + asset
/// name) loads the asset's name under the bundle folder. The game has no asset server, so there is
/// never anything to download: the download calls complete at once.
/// </summary>
public class ResourceManager : MonoBehaviour
{
	private class Entry
	{
		public UnityEngine.Object Asset;
		public LifeTimeEnum Lifetime;
		public CategoryEnum Category;
	}

	private class Request
	{
		public string Path;
		public Type Type;
		public Func<UnityEngine.Object> Load;
		public PriorityEnum Priority;
		public LifeTimeEnum Lifetime;
		public Action<Type, string> Callback;
		public long Order;
	}

	private static ResourceManager instance;

	private static readonly Dictionary<string, Entry> assets = new Dictionary<string, Entry>();
	private static readonly Dictionary<string, LifeTimeEnum> cachedBundles = new Dictionary<string, LifeTimeEnum>();
	private static readonly List<Request> queue = new List<Request>();
	private static long requestCount;

	// Every instance the pools made, with the path it was spawned from; the free ones wait in pools.
	private static readonly Dictionary<GameObject, string> spawned = new Dictionary<GameObject, string>();
	private static readonly Dictionary<string, Stack<GameObject>> pools = new Dictionary<string, Stack<GameObject>>();

	/// <summary>
	/// Folder that downloaded asset bundles would be kept in.
	/// </summary>
	private static string FileSystemRoot
	{
		get { return Path.Combine(Application.persistentDataPath, BundlePathTool.AssetBundleDir); }
	}

	/// <summary>
	/// Creates the manager's object once; it survives level loads and runs the request queue.
	/// </summary>
	public static void EnsureCreation()
	{
		if (instance != null)
		{
			return;
		}
		var go = new GameObject("ResourceManager");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<ResourceManager>();
	}

	#region load requests

	public static void AddLoadRequest(string path, PriorityEnum priority, LifeTimeEnum lifetime, Action<Type, string> callback = null)
	{
		AddLoadRequest<GameObject>(new string[] { path }, priority, lifetime, callback);
	}

	public static void AddLoadRequest(IEnumerable<string> paths, PriorityEnum priority, LifeTimeEnum lifetime, Action<Type, string> callback = null)
	{
		AddLoadRequest<GameObject>(paths, priority, lifetime, callback);
	}

	public static void AddLoadRequest<T>(string path, PriorityEnum priority, LifeTimeEnum lifetime, Action<Type, string> callback = null) where T : UnityEngine.Object
	{
		AddLoadRequest<T>(new string[] { path }, priority, lifetime, callback);
	}

	/// <summary>
	/// Requests each path as an asset of type T; the callback gets the type and the path once that
	/// asset is loaded. A Synchronous request loads at once and throws when the asset cannot be
	/// loaded; the others complete in a later frame update.
	/// </summary>
	public static void AddLoadRequest<T>(IEnumerable<string> paths, PriorityEnum priority, LifeTimeEnum lifetime, Action<Type, string> callback = null) where T : UnityEngine.Object
	{
		foreach (var path in paths.ToList())
		{
			var p = path;
			var request = new Request {
				Path = p,
				Type = typeof(T),
				Load = () => LoadAsset<T>(p),
				Priority = priority,
				Lifetime = lifetime,
				Callback = callback,
				Order = requestCount++,
			};
			Submit(request);
		}
	}

	/// <summary>
	/// Notes the bundles as cached with the lifetime. Nothing is downloaded or read: each bundle's
	/// assets load by name (see LoadAsset). The callback gets a null type and the bundle name.
	/// </summary>
	public static void CacheAssetBundle(IEnumerable<string> assetBundleNames, PriorityEnum priority, LifeTimeEnum lifetime, Action<Type, string> callback = null)
	{
		foreach (var name in assetBundleNames.ToList())
		{
			var n = name;
			var request = new Request {
				Path = n,
				Priority = priority,
				Lifetime = lifetime,
				Callback = callback,
				Order = requestCount++,
			};
			Submit(request);
		}
	}

	/// <summary>
	/// A Synchronous request completes at once; any other waits in the queue for the frame loop.
	/// </summary>
	private static void Submit(Request request)
	{
		if (request.Priority == PriorityEnum.Synchronous)
		{
			Complete(request);
		}
		else
		{
			EnsureCreation();
			queue.Add(request);
		}
	}

	private static void Complete(Request request)
	{
		if (request.Load == null)
		{
			cachedBundles[request.Path] = LongerLifetime(cachedBundles, request.Path, request.Lifetime);
		}
		else
		{
			var key = Key(request.Path, request.Type);
			Entry entry;
			if (!assets.TryGetValue(key, out entry) || entry.Asset == null)
			{
				var asset = request.Load();
				if (asset == null)
				{
					throw new FileNotFoundException(string.Format("ResourceManager: cannot load {0} as {1}", request.Path, request.Type.Name));
				}
				entry = new Entry { Asset = asset, Lifetime = request.Lifetime, Category = CategoryEnum.None };
				assets[key] = entry;
			}
			else if (request.Lifetime > entry.Lifetime)
			{
				entry.Lifetime = request.Lifetime;
			}
		}
		if (request.Callback != null)
		{
			request.Callback(request.Type, request.Path);
		}
	}

	/// <summary>
	/// Completes the queued requests, highest priority first, in the order they came within a
	/// priority. Requests that the callbacks add wait for the next frame.
	/// </summary>
	private void Update()
	{
		if (queue.Count == 0)
		{
			return;
		}
		var requests = queue.OrderBy(r => r.Priority).ThenBy(r => r.Order).ToList();
		queue.Clear();
		foreach (var request in requests)
		{
			try
			{
				Complete(request);
			}
			catch (Exception e)
			{
				Debug.LogError(string.Format("ResourceManager: load request failed. path = {0}, message = {1}", request.Path, e.Message));
			}
		}
	}

	private static UnityEngine.Object LoadAsset<T>(string path) where T : UnityEngine.Object
	{
		return Resources.Load<T>(ResourcePath(path));
	}

	/// <summary>
	/// The Resources path of a load path: a bundle-path-format path gives its asset's name relative
	/// to the bundle folder, without extension; any other path is used as it is.
	/// </summary>
	private static string ResourcePath(string path)
	{
		if (!BundlePathTool.IsBundlePathFormat(path))
		{
			return path;
		}
		var assetName = BundlePathTool.ExtractAssetName(path);
		var prefix = BundlePathTool.AssetBundleDirPrefix + "/";
		if (assetName.StartsWith(prefix))
		{
			assetName = assetName.Substring(prefix.Length);
		}
		var extension = Path.GetExtension(assetName);
		return string.IsNullOrEmpty(extension) ? assetName : assetName.Substring(0, assetName.Length - extension.Length);
	}

	private static string Key(string path, Type type)
	{
		return type.FullName + "|" + path;
	}

	private static LifeTimeEnum LongerLifetime(Dictionary<string, LifeTimeEnum> lifetimes, string name, LifeTimeEnum lifetime)
	{
		LifeTimeEnum current;
		return lifetimes.TryGetValue(name, out current) && current > lifetime ? current : lifetime;
	}

	#endregion

	#region cached assets

	/// <summary>
	/// The loaded asset of the path; an asset not loaded yet is loaded now, with the OnLevelChange
	/// lifetime.
	/// </summary>
	public static T Get<T>(string path, CategoryEnum category = CategoryEnum.None) where T : UnityEngine.Object
	{
		Entry entry;
		if (!assets.TryGetValue(Key(path, typeof(T)), out entry) || entry.Asset == null)
		{
			AddLoadRequest<T>(path, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
			entry = assets[Key(path, typeof(T))];
		}
		if (category != CategoryEnum.None)
		{
			entry.Category = category;
		}
		return (T)entry.Asset;
	}

	/// <summary>
	/// Drops the cached assets and bundles of the lifetime (and the free pooled instances of those
	/// prefabs).
	/// </summary>
	public static void KillByLifetime(LifeTimeEnum lifetime)
	{
		foreach (var key in assets.Where(kv => kv.Value.Lifetime == lifetime).Select(kv => kv.Key).ToList())
		{
			var path = key.Substring(key.IndexOf('|') + 1);
			assets.Remove(key);
			ClearPool(path);
		}
		foreach (var name in cachedBundles.Where(kv => kv.Value == lifetime).Select(kv => kv.Key).ToList())
		{
			cachedBundles.Remove(name);
		}
	}

	/// <summary>
	/// Unity sends this after a level is loaded: what was kept for that level goes, and pooled
	/// instances destroyed with the old level are forgotten.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		KillByLifetime(LifeTimeEnum.Immediate);
		KillByLifetime(LifeTimeEnum.Short);
		KillByLifetime(LifeTimeEnum.OnLevelChange);
		foreach (var go in spawned.Keys.Where(g => g == null).ToList())
		{
			spawned.Remove(go);
		}
	}

	#endregion

	#region pools

	/// <summary>
	/// An instance of the prefab at path, from its pool when one is free, else a new copy; placed
	/// under parent and activated or not.
	/// </summary>
	public static GameObject Spawn(string path, Transform parent = null, CategoryEnum category = CategoryEnum.None, bool activate = true)
	{
		EnsureCreation();
		var prefab = Get<GameObject>(path, category);
		GameObject go = null;
		Stack<GameObject> pool;
		if (pools.TryGetValue(path, out pool))
		{
			while (pool.Count > 0 && go == null)
			{
				go = pool.Pop();
			}
		}
		if (go == null)
		{
			go = (GameObject)Instantiate(prefab);
			go.name = prefab.name;
			spawned[go] = path;
		}
		go.transform.parent = parent;
		go.SetActive(activate);
		return go;
	}

	/// <summary>
	/// Whether the object was made by Spawn (and so goes back with Unspawn).
	/// </summary>
	public static bool IsPoolManaged(GameObject go)
	{
		return go != null && spawned.ContainsKey(go);
	}

	/// <summary>
	/// Puts a spawned instance back in its pool, inactive, under the manager's object; any other
	/// object is destroyed.
	/// </summary>
	public static void Unspawn(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		string path;
		if (!spawned.TryGetValue(go, out path))
		{
			Destroy(go);
			return;
		}
		Stack<GameObject> pool;
		if (!pools.TryGetValue(path, out pool))
		{
			pool = new Stack<GameObject>();
			pools[path] = pool;
		}
		if (pool.Contains(go))
		{
			return;
		}
		go.SetActive(false);
		go.transform.parent = instance != null ? instance.transform : null;
		pool.Push(go);
	}

	private static void ClearPool(string path)
	{
		Stack<GameObject> pool;
		if (!pools.TryGetValue(path, out pool))
		{
			return;
		}
		pools.Remove(path);
		foreach (var go in pool)
		{
			spawned.Remove(go);
			if (go != null)
			{
				Destroy(go);
			}
		}
	}

	#endregion

	#region downloads

	/// <summary>
	/// Whether the named file was downloaded to this machine.
	/// </summary>
	public static bool FileExists(string name)
	{
		return File.Exists(Path.Combine(FileSystemRoot, name));
	}

	/// <summary>
	/// The files of the list that still have to be downloaded: none, as the game has no asset
	/// server and every asset loads through Resources.
	/// </summary>
	public static List<string> CleanupDownloadList(ICollection<string> files)
	{
		return new List<string>();
	}

	/// <summary>
	/// Completes each bundle's download at once: there is nothing to fetch.
	/// </summary>
	public static void DownloadAssetBundles(ICollection<string> bundles, Action<long, long, long, int> onProgressChange, Action<string> onDownloadFileCompleted)
	{
		foreach (var bundle in bundles.ToList())
		{
			if (onDownloadFileCompleted != null)
			{
				onDownloadFileCompleted(bundle);
			}
		}
	}

	/// <summary>
	/// Deletes the downloaded files and forgets the cached bundles.
	/// </summary>
	public static void FormatFilesystem()
	{
		if (Directory.Exists(FileSystemRoot))
		{
			Directory.Delete(FileSystemRoot, true);
		}
		cachedBundles.Clear();
	}

	#endregion
}
