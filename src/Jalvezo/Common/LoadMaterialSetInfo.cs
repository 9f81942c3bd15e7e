/*
 * Wraps each kind of game asset (effects, enemies, prefabs, tutorial prefabs, quest map textures,
 * textures and stages) in an ILoadItem that a caller can ask for its files to download and then
 * tell to load. Each class keeps its own success and failure callbacks, and Load appends the
 * caller's status setters to them, so the item's own callback runs first and the status update
 * follows. Each class has two constructors. One leaves Initialized false, so Load uses the
 * lifetime and category passed to it; the other sets Initialized true and stores its own lifetime
 * and category, which then take precedence over the arguments to Load. The work is handed to
 * EffectLoader, EnemyLoader, PrefabLoader or TextureLoader, with paths built by the matching file
 * system helper.
 */
using Daughters;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalvezo.Common
{
	#region エフェクト
	/// <summary>
	/// Effect item identified by a numeric effectId; its success callback receives a string rather
	/// than the loaded object.
	/// </summary>
	public class EffectPreLoadItem : ILoadItem
	{
		/// <summary>
		/// Exposes GameObject as the asset type this item stands for.
		/// </summary>
		public static readonly Type LoadType = typeof(GameObject);

		private ResourceFormat format;
		private long effectId;
		private Action<string> onSuccess;
		private Action onFailure;

		//--- 初期化済みか？ ---
		public bool Initialized { private set; get; }

		//--- 寿命設定 ---
		public LifeTimeEnum Lifetime { get; set; }

		//--- カテゴリ設定 ---
		public CategoryEnum Category { get; set; }

		/// <summary>
		/// 初期化しない場合のコンストラクタ
		/// </summary>
		public EffectPreLoadItem(ResourceFormat format, long effectId, System.Action<string> onSuccess = null, Action onFailure = null)
		{
			this.format = format;
			this.effectId = effectId;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;

			// Lifetime and Category keep their default enum values here; Load does not read them
			// while Initialized is false.
			this.Initialized = false;
		}

		/// <summary>
		/// 初期化する場合のコンストラクタ
		/// </summary>
		public EffectPreLoadItem(ResourceFormat format, long effectId, LifeTimeEnum lifetime, CategoryEnum category, System.Action<string> onSuccess = null, Action onFailure = null)
		{
			// With Initialized true, the stored Lifetime and Category are used in place of the
			// arguments to Load. Both have public setters, so an assignment made before Load still
			// changes what is loaded.
			this.Initialized = true;
			this.format = format;
			this.effectId = effectId;
			this.Lifetime = lifetime;
			this.Category = category;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;
		}

		public List<string> GetDownloadFiles()
		{
			// The list comes from EffectFileSystem for this effectId alone, so unlike the prefab,
			// stage and texture items it does not depend on format.
			return EffectFileSystem.GetBundlePaths(this.effectId);
		}

		/// <summary>
		/// Combines the caller's status setters with the stored callbacks, then starts the load
		/// with a lifetime and category chosen by Initialized and a loader call chosen by priority.
		/// </summary>
		public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, System.Action setStatusOnSuccess, Action setStatusOnFailure)
		{
			// The string passed on success is dropped; only the fact of success reaches the status
			// setter. If onSuccess was null, += leaves this lambda as the only handler.
			this.onSuccess += (name) =>
			{
				setStatusOnSuccess();
			};
			this.onFailure += setStatusOnFailure;

			// The two branches differ only in where lifetime and category come from. For example,
			// an item built with lifetime X and loaded with Load(Y, ...) uses X when Initialized
			// is true and Y otherwise.
			switch (this.Initialized)
			{
				case true:
					// Only PriorityEnum.Highest takes the LoadRequestOnly path. Every other
					// priority value falls through to LoadAsyncRequestOnly, and the priority
					// itself is not passed on to EffectLoader.
					switch (priority)
					{
						case PriorityEnum.Highest://優先ロード
							EffectLoader.LoadRequestOnly(this.format, this.effectId, Lifetime, Category, this.onSuccess, this.onFailure);
							break;
						default://バックグラウンドロード
										EffectLoader.LoadAsyncRequestOnly(this.format, this.effectId, Lifetime, Category, this.onSuccess, this.onFailure);
							break;
					}
					break;
				case false:
					switch (priority)
					{
						case PriorityEnum.Highest://優先ロード
							// Same priority split as above, but with the lifetime and category
							// given to Load.
							EffectLoader.LoadRequestOnly(this.format, this.effectId, lifetime, category, this.onSuccess, this.onFailure);
							break;
						default://バックグラウンドロード
										EffectLoader.LoadAsyncRequestOnly(this.format, this.effectId, lifetime, category, this.onSuccess, this.onFailure);
							break;
					}
					break;
			}
		}
	}
	#endregion //エフェクト

	#region プレハブ
	/// <summary>
	/// Enemy prefab item identified by enemyId. It also carries a parent Transform, an activate
	/// flag and two layer values for the spawned object.
	/// </summary>
	public class EnemyLoadItem : ILoadItem
	{
		/// <summary>
		/// Named LoaderType here, unlike LoadType on the effect and prefab items.
		/// </summary>
		public static readonly Type LoaderType = typeof(GameObject);

		private ResourceFormat format;
		private int enemyId;
		private Transform parent;
		private bool activate;
		/// <summary>
		/// layer and outlineLayer default to -1 when the caller supplies none, and are passed to
		/// EnemyLoader unchanged.
		/// </summary>
		private int layer;
		private int outlineLayer;
		private Action<GameObject> onSuccess;
		private Action onFailure;

		//--- 初期化済みか？ ---
		public bool Initialized { private set; get; }

		//--- 寿命設定 ---
		public LifeTimeEnum Lifetime { get; set; }

		//--- カテゴリ設定 ---
		public CategoryEnum Category { get; set; }

		/// <summary>
		/// 初期化しない場合のコンストラクタ
		/// </summary>
		public EnemyLoadItem(ResourceFormat format, int enemyId, Transform parent = null
			, bool activate = false, int layer = -1, int outlineLayer = -1, Action<GameObject> onSuccess = null, Action onFailure = null)
		{
			this.format = format;
			this.enemyId = enemyId;
			this.parent = parent;
			this.activate = activate;
			this.layer = layer;
			this.outlineLayer = outlineLayer;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;

			this.Initialized = false;
		}

		/// <summary>
		/// 初期化する場合のコンストラクタ
		/// </summary>
		public EnemyLoadItem(ResourceFormat format, int enemyId, LifeTimeEnum lifetime, CategoryEnum category, Transform parent = null
			, bool activate = false, int layer = -1, int outlineLayer = -1, Action<GameObject> onSuccess = null, Action onFailure = null)
		{
			this.Initialized = true;
			this.format = format;
			this.enemyId = enemyId;
			this.Lifetime = lifetime;
			this.Category = category;
			this.parent = parent;
			this.activate = activate;
			this.layer = layer;
			this.outlineLayer = outlineLayer;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;
		}

		/// <summary>
		/// The bundle list depends only on enemyId, whatever the format.
		/// </summary>
		public List<string> GetDownloadFiles()
		{
			return EnemyFileSystem.GetBundlePaths(this.enemyId);
		}

		public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, System.Action setStatusOnSuccess, Action setStatusOnFailure)
		{
			// The GameObject handed to the success callback is not used here; only the status
			// setter is triggered.
			this.onSuccess += (obj) =>
			{
				setStatusOnSuccess();
			};
			this.onFailure += setStatusOnFailure;

			// Unlike the effect item, the priority is passed straight to EnemyLoader instead of
			// choosing between two calls.
			switch (this.Initialized)
			{
				case true:
					EnemyLoader.Load(this.format, this.enemyId, Lifetime, Category, priority, this.parent, this.activate, this.layer
						, this.outlineLayer, this.onSuccess, this.onFailure);
					break;
				case false:
					EnemyLoader.Load(this.format, this.enemyId, lifetime, category, priority, this.parent, this.activate, this.layer
						, this.outlineLayer, this.onSuccess, this.onFailure);
					break;
			}
		}
	}

	//--- プレハブ ---
	public class PrefabLoadItem : ILoadItem
	{
		/// <summary>
		/// Exposes GameObject as the asset type this prefab item stands for.
		/// </summary>
		public static readonly Type LoadType = typeof(GameObject);

		private ResourceFormat format;
		private string path;
		private Transform parent;
		private bool activate;
		private Action<GameObject> onSuccess;
		private Action onFailure;
		
		//--- 初期化済みか？ ---
		public bool Initialized { private set; get; }

		//--- 寿命設定 ---
		public LifeTimeEnum Lifetime { get; set; }
		
		//--- カテゴリ設定 ---
		public CategoryEnum Category { get; set; }

		/// <summary>
		/// 初期化しない場合のコンストラクタ
		/// </summary>
		public PrefabLoadItem(ResourceFormat format, string path, Transform parent = null, bool activate = false
			, Action<GameObject> onSuccess = null, Action onFailure = null)
		{
			this.format = format;
			this.path = path;
			this.parent = parent;
			this.activate = activate;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;

			this.Initialized = false;
		}

		/// <summary>
		/// 初期化する場合のコンストラクタ
		/// </summary>
		public PrefabLoadItem(ResourceFormat format, string path, LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, Transform parent = null
			, bool activate = false, Action<GameObject> onSuccess = null, Action onFailure = null)
		{
			this.Initialized = true;
			this.format = format;
			this.path = path;
			this.Lifetime = lifetime;
			this.Category = category;
			this.parent = parent;
			this.activate = activate;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;
		}

		public List<string> GetDownloadFiles()
		{
			// Only a Local item lists a file: the single path built by
			// PrefabFileSystem.GetPrefabPath from format and path. Any other format gives an empty
			// list, the reverse of the texture items, where only Bundle lists one.
			return format == ResourceFormat.Local ? new List<string> { PrefabFileSystem.GetPrefabPath(this.format, this.path) } : new List<string> { };
		}

		public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, System.Action setStatusOnSuccess, Action setStatusOnFailure)
		{
			// The spawned GameObject is ignored by this handler; the caller's own onSuccess still
			// receives it.
			this.onSuccess += (obj) =>
			{
				setStatusOnSuccess();
			};
			this.onFailure += setStatusOnFailure;

			switch (this.Initialized)
			{
				case true:
					// The prefab path is rebuilt from format and path on every Load call rather
					// than stored, so the file system helper decides the final location at load
					// time.
					PrefabLoader.Load(PrefabFileSystem.GetPrefabPath(this.format, this.path), Lifetime, Category, priority, this.parent, this.activate, this.onSuccess, this.onFailure);
					break;
				case false:
					PrefabLoader.Load(PrefabFileSystem.GetPrefabPath(this.format, this.path), lifetime, category, priority, this.parent, this.activate, this.onSuccess, this.onFailure);
					break;
			}
		}
	}

	/// <summary>
	/// Tutorial prefab item addressed by file name. PrefabLoader.LoadTutorial receives format and
	/// name directly rather than a resolved path.
	/// </summary>
	public class PrefabTutorialLoadItem : ILoadItem
	{
		private ResourceFormat format;
		private string fileName;
		private Transform parent;
		private bool activate;
		private Action<GameObject> onSuccess;
		private Action onFailure;

		//--- 初期化済みか？ ---
		public bool Initialized { private set; get; }

		//--- 寿命設定 ---
		public LifeTimeEnum Lifetime { get; set; }

		//--- カテゴリ設定 ---
		public CategoryEnum Category { get; set; }

		/// <summary>
		/// 初期化しない場合のコンストラクタ
		/// </summary>
		public PrefabTutorialLoadItem(ResourceFormat format, string fileName, Transform parent = null, bool activate = false
			, Action<GameObject> onSuccess = null, Action onFailure = null)
		{
			this.format = format;
			this.fileName = fileName;
			this.parent = parent;
			this.activate = activate;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;

			this.Initialized = false;
		}

		/// <summary>
		/// 初期化する場合のコンストラクタ
		/// </summary>
		public PrefabTutorialLoadItem(ResourceFormat format, string fileName, LifeTimeEnum lifetime, CategoryEnum category, Transform parent = null
			, bool activate = false, Action<GameObject> onSuccess = null, Action onFailure = null)
		{
			this.Initialized = true;
			this.format = format;
			this.fileName = fileName;
			this.Lifetime = lifetime;
			this.Category = category;
			this.parent = parent;
			this.activate = activate;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;
		}

		public List<string> GetDownloadFiles()
		{
			// For Local, the whole list from GetTutorialBundlePaths is returned, so it may hold
			// more than one entry; other formats give an empty list.
			return format == ResourceFormat.Local ? PrefabFileSystem.GetTutorialBundlePaths(this.fileName) : new List<string> { };
		}

		public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, System.Action setStatusOnSuccess, Action setStatusOnFailure)
		{
			this.onSuccess += (obj) =>
			{
				setStatusOnSuccess();
			};
			this.onFailure += setStatusOnFailure;

			switch (this.Initialized)
			{
				case true:
					// Lifetime and Category come from the constructor here, and priority from the
					// Load argument.
					PrefabLoader.LoadTutorial(this.format, this.fileName, this.Lifetime, this.Category, priority, this.parent, this.activate, this.onSuccess, this.onFailure);
					break;
				case false:
					PrefabLoader.LoadTutorial(this.format, this.fileName, lifetime, category, priority, this.parent, this.activate, this.onSuccess, this.onFailure);
					break;
			}
		}
	}

	#endregion //プレハブ

	#region テクスチャ
	/// <summary>
	/// Quest map texture item addressed by file name, with TextureFileSystem building its path.
	/// </summary>
	public class QuestMapTextureLoadItem : ILoadItem
	{
		private ResourceFormat format;
		private string fileName;
		private Action<Texture2D> onSuccess;
		private Action onFailure;

		// 初期化済みか
		public bool Initialized { private set; get; }

		// 寿命設定
		public LifeTimeEnum Lifetime { get; set; }

		// カテゴリ設定
		public CategoryEnum Category { get; set; }

		// 初期化しない場合のコンストラクタ
		public QuestMapTextureLoadItem(ResourceFormat format, string fileName, Action<Texture2D> onSuccess = null, Action onFailure = null)
		{
			this.format = format;
			this.fileName = fileName;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;

			this.Initialized = false;
		}

		// 初期化する場合のコンストラクタ
		public QuestMapTextureLoadItem(ResourceFormat format, string fileName, LifeTimeEnum lifetime, CategoryEnum category, Action<Texture2D> onSuccess = null, Action onFailure = null)
		{
			this.Initialized = true;
			this.format = format;
			this.fileName = fileName;
			this.Lifetime = lifetime;
			this.Category = category;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;
		}

		public List<string> GetDownloadFiles()
		{
			// Only a Bundle item lists its bundle, whose name is derived from the Local path.
			return format == ResourceFormat.Bundle ? new List<string> { BundlePathTool.GetTextureAssetBundleName(TextureFileSystem.GetQuestMapTexturePath(ResourceFormat.Local, this.fileName)) } : new List<string> { };
		}

		public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, System.Action setStatusOnSuccess, Action setStatusOnFailure)
		{
			// The Texture2D passed on success is not read by this handler.
			this.onSuccess += (obj) =>
			{
				setStatusOnSuccess();
			};
			this.onFailure += setStatusOnFailure;

			switch (this.Initialized)
			{
				case true:
					// The path is built with the item's own format, while GetDownloadFiles always
					// builds it with Local to derive the bundle name. For example, a Bundle item
					// lists the bundle name taken from the Local path but loads from the Bundle
					// path.
					TextureLoader.Load(TextureFileSystem.GetQuestMapTexturePath(this.format, fileName), Lifetime, Category, priority, this.onSuccess, this.onFailure);
					break;
				case false:
					TextureLoader.Load(TextureFileSystem.GetQuestMapTexturePath(this.format, fileName), lifetime, category, priority, this.onSuccess, this.onFailure);
					break;
			}
		}
	}

	/// <summary>
	/// Loads one texture by path. The download list of a Bundle item holds the asset bundle name
	/// derived from the Local texture path.
	/// </summary>
	public class TextureLoadItem : ILoadItem
	{
		private ResourceFormat format;
		private string path;
		private Action<Texture2D> onSuccess;
		private Action onFailure;
		
		//--- 初期化済みか？ ---
		public bool Initialized { private set; get; }

		//--- 寿命設定 ---
		public LifeTimeEnum Lifetime { get; set; }
		
		//--- カテゴリ設定 ---
		public CategoryEnum Category { get; set; }

		/// <summary>
		/// 初期化しない場合のコンストラクタ
		/// </summary>
		public TextureLoadItem(ResourceFormat format, string path, Action<Texture2D> onSuccess = null, Action onFailure = null)
		{
			this.format = format;
			this.path = path;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;

			this.Initialized = false;
		}

		/// <summary>
		/// 初期化する場合のコンストラクタ
		/// </summary>
		public TextureLoadItem(ResourceFormat format, string path, LifeTimeEnum lifetime, CategoryEnum category, Action<Texture2D> onSuccess = null, Action onFailure = null)
		{
			this.Initialized = true;
			this.format = format;
			this.path = path;
			this.Lifetime = lifetime;
			this.Category = category;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;
		}

		public List<string> GetDownloadFiles()
		{
			// A Local item, or any format other than Bundle, gives an empty list, so nothing is
			// queued for download for it.
			return format == ResourceFormat.Bundle ? new List<string> { BundlePathTool.GetTextureAssetBundleName(TextureFileSystem.GetTexturePath(ResourceFormat.Local, this.path)) } : new List<string> { };
		}

		public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, System.Action setStatusOnSuccess, Action setStatusOnFailure)
		{
			// Appended after the caller's callback, so the texture is handed over before the
			// status changes.
			this.onSuccess += (obj) =>
			{
				setStatusOnSuccess();
			};
			this.onFailure += setStatusOnFailure;

			switch (this.Initialized)
			{
				case true:
					// As with the quest map item, the path used for loading follows this.format,
					// whereas the download list above is always derived from the Local path.
					TextureLoader.Load(TextureFileSystem.GetTexturePath(this.format, this.path), Lifetime, Category, priority, this.onSuccess, this.onFailure);
					break;
				case false:
					TextureLoader.Load(TextureFileSystem.GetTexturePath(this.format, this.path), lifetime, category, priority, this.onSuccess, this.onFailure);
					break;
			}
		}
	}
	#endregion //テクスチャ

	#region ゲーム要素
	/// <summary>
	/// Stage prefab item identified by the pair areaId and questStageId, loaded through the general
	/// PrefabLoader.
	/// </summary>
	public class StageLoadItem : ILoadItem
	{
		private ResourceFormat format;
		private int areaId;
		private int questStageId;
		private Transform parent;
		private bool activate;
		private Action<GameObject> onSuccess;
		private Action onFailure;

		// 初期化済みか
		public bool Initialized { private set; get; }

		// 寿命設定
		public LifeTimeEnum Lifetime { get; set; }

		// カテゴリ設定
		public CategoryEnum Category { get; set; }

		// 初期化しない場合のコンストラクタ
		public StageLoadItem(ResourceFormat format, int areaId, int questStageId, Transform parent = null, bool activate = false
			, Action<GameObject> onSuccess = null, Action onFailure = null)
		{
			this.format = format;
			this.areaId = areaId;
			this.questStageId = questStageId;
			this.parent = parent;
			this.activate = activate;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;

			this.Initialized = false;
		}

		// 初期化する場合のコンストラクタ
		public StageLoadItem(ResourceFormat format, int areaId, int questStageId, LifeTimeEnum lifetime, CategoryEnum category, Transform parent = null
			, bool activate = false, Action<GameObject> onSuccess = null, Action onFailure = null)
		{
			this.Initialized = true;
			this.format = format;
			this.areaId = areaId;
			this.questStageId = questStageId;
			this.Lifetime = lifetime;
			this.Category = category;
			this.parent = parent;
			this.activate = activate;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;
		}

		public List<string> GetDownloadFiles()
		{
			// For Local, the stage prefab path from StageFileSystem is reduced to an asset bundle
			// name by ExtractAssetBundleName, giving a one-entry list; other formats give an empty
			// list.
			return format == ResourceFormat.Local ? new List<string> { StageFileSystem.GetPrefabPath(format, this.areaId, this.questStageId).ExtractAssetBundleName() } : new List<string> { };
		}

		public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, System.Action setStatusOnSuccess, Action setStatusOnFailure)
		{
			// The loaded stage object is discarded here and only success is reported onward.
			this.onSuccess += (obj) =>
			{
				setStatusOnSuccess();
			};
			this.onFailure += setStatusOnFailure;

			switch (this.Initialized)
			{
				case true:
					// The stage path is rebuilt from both ids on each Load call, so changing
					// format, areaId or questStageId is the only way to point the item at a
					// different stage.
					PrefabLoader.Load(StageFileSystem.GetPrefabPath(this.format, this.areaId, this.questStageId), Lifetime, Category, priority, this.parent, this.activate, this.onSuccess, this.onFailure);
					break;
				case false:
					PrefabLoader.Load(StageFileSystem.GetPrefabPath(this.format, this.areaId, this.questStageId), lifetime, category, priority, this.parent, this.activate, this.onSuccess, this.onFailure);
					break;
			}
		}
	}
	#endregion
}
