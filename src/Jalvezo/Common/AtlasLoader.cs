using System;
using UnityEngine;
using Daughters;

namespace Jalvezo.Common
{
	/// <summary>
	/// Loads an NGUI atlas prefab (found by AtlasFileSystem) through ResourceManager. The prefab
	/// itself is used, not a copy: widgets refer to the atlas on it.
	/// </summary>
	public static class AtlasLoader
	{
		/// <summary>
		/// Loads the atlas prefab at once; onSuccess gets its UIAtlas, or onFailure runs and null
		/// comes back.
		/// </summary>
		public static GameObject Load(ResourceFormat format, string atlasName, LifeTimeEnum lifetime, CategoryEnum category, Action<UIAtlas> onSuccess = null, Action onFailure = null)
		{
			var atlasObject = ResourceManagerBridge.LoadUnique<GameObject>(AtlasFileSystem.GetPrefabPath(format, atlasName), lifetime, category);
			if (atlasObject != null)
			{
				if (onSuccess != null)
				{
					onSuccess(atlasObject.GetComponent<UIAtlas>());
				}
			}
			else if (onFailure != null)
			{
				onFailure();
			}
			return atlasObject;
		}

		/// <summary>
		/// Synchronous priority loads at once; any other priority queues the load.
		/// </summary>
		public static void Load(ResourceFormat format, string atlasName, LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, Action<UIAtlas> onSuccess, Action onFailure)
		{
			if (priority == PriorityEnum.Synchronous)
			{
				Load(format, atlasName, lifetime, category, onSuccess, onFailure);
				return;
			}
			ResourceManagerBridge.LoadUniqueAsync<GameObject>(AtlasFileSystem.GetPrefabPath(format, atlasName), lifetime, category,
				(atlasObject, name) =>
				{
					if (onSuccess != null)
					{
						onSuccess(atlasObject.GetComponent<UIAtlas>());
					}
				},
				onFailure);
		}
	}
}
