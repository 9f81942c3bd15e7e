/*
 * Wraps one accessory texture load, identified by a numeric id, so that a loader can first ask
 * which bundle it needs and then start the load. GetDownloadFiles turns the id into a texture path
 * and then into a bundle name. Load builds the path for the stored format and passes it to
 * TextureLoader along with the callbacks. The constructor that takes a lifetime and category sets
 * Initialized, and Load reads that flag to choose between the stored and the passed lifetime and
 * category.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Daughters;

namespace Jalvezo.Common
{
    public class AccessoryTextureLoadItem : ILoadItem
    {
        /// <summary>
        /// SimpleLoader用のコンストラクタ(非同期&強制ロード)
        /// </summary>
        public AccessoryTextureLoadItem(ResourceFormat format, long accessoryId, Action<Texture2D> onSuccess = null, Action onFailure = null)
        {
            this.format = format;
            this.accessoryId = accessoryId;
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
        }

        /// <summary>
        /// DataLoader用のコンストラクタ
        /// </summary>
        public AccessoryTextureLoadItem(ResourceFormat format, long accessoryId, LifeTimeEnum lifetime, CategoryEnum category, Action<Texture2D> onSuccess = null, Action onFailure = null)
        {
            this.Initialized = true;
            this.format = format;
            this.accessoryId = accessoryId;
            this.Lifetime = lifetime;
            this.Category = category;
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
        }

        public bool Initialized { get; private set; }
        public LifeTimeEnum Lifetime { get; set; }
        public CategoryEnum Category { get; set; }
        ResourceFormat format;
        long accessoryId;
        Action<Texture2D> onSuccess;
        Action onFailure;

        public List<string> GetDownloadFiles()
        {
            switch (this.format)
            {
                case ResourceFormat.Bundle:
                    // Only Bundle format needs a bundle name to fetch ahead; Request and any other
                    // format report no files.
                    return new List<string>() { BundlePathTool.GetTextureAssetBundleName(TextureFileSystem.GetAccessoryTexturePath(ResourceFormat.Local, accessoryId)) };
                case ResourceFormat.Request:
                default:
                    return new List<string>();
            }
        }

        public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, Action setStatusOnSuccess, Action setStatusOnFailure)
        {
            // The status setters are added onto the stored delegates, so the caller's callback
            // runs first and the setter runs after it. Combining onto a null delegate gives just
            // the new handler, so the null defaults still work. The texture argument is dropped
            // because setStatusOnSuccess takes none.
            this.onSuccess += (obj) =>
            {
                setStatusOnSuccess();
            };
            this.onFailure += setStatusOnFailure;

            // When Initialized is true, the stored Lifetime and Category are used, and the
            // lifetime and category arguments are ignored. Both properties have public setters, so
            // they can be changed before Load is called.
            if (this.Initialized)
            {
                TextureLoader.Load(TextureFileSystem.GetAccessoryTexturePath(format, accessoryId), Lifetime, Category, priority, onSuccess, onFailure);
            }
            else
            {
                TextureLoader.Load(TextureFileSystem.GetAccessoryTexturePath(format, accessoryId), lifetime, category, priority, onSuccess, onFailure);
            }
        }
    }
}
