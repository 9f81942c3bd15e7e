using System;
using UnityEngine;
using Daughters;

namespace Jalvezo.Common
{
	/// <summary>
	/// Loads textures through ResourceManager (as PrefabLoader does for prefabs): at once, or as a
	/// queued request whose callbacks run in a later frame.
	/// </summary>
	public static class TextureLoader
	{
		/// <summary>
		/// Loads the texture at once; onSuccess gets it, or onFailure runs and null comes back.
		/// </summary>
		public static Texture2D Load(string path, LifeTimeEnum lifeTime = LifeTimeEnum.OnLevelChange, CategoryEnum category = CategoryEnum.Texture, Action<Texture2D> onSuccess = null, Action onFailure = null)
		{
			var texture = ResourceManagerBridge.LoadUnique<Texture2D>(path, lifeTime, category);
			if (texture != null)
			{
				if (onSuccess != null)
				{
					onSuccess(texture);
				}
			}
			else if (onFailure != null)
			{
				onFailure();
			}
			return texture;
		}

		/// <summary>
		/// Synchronous priority loads at once; any other priority queues the load.
		/// </summary>
		public static void Load(string path, LifeTimeEnum lifeTime, CategoryEnum category, PriorityEnum priority, Action<Texture2D> onSuccess, Action onFailure)
		{
			if (priority == PriorityEnum.Synchronous)
			{
				Load(path, lifeTime, category, onSuccess, onFailure);
				return;
			}
			ResourceManagerBridge.LoadUniqueAsync<Texture2D>(path, lifeTime, category,
				(texture, name) =>
				{
					if (onSuccess != null)
					{
						onSuccess(texture);
					}
				},
				onFailure);
		}
	}
}
