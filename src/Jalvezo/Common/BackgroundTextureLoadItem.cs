/*
 * Wraps the load of one background texture named by file name, in the same shape as the other
 * texture load items. GetDownloadFiles derives the bundle name from the local path for that file
 * name. Load builds the path for the stored format and hands it to TextureLoader. The status
 * setters passed to Load are chained after the caller's callbacks. When Initialized is true, the
 * constructor's lifetime and category take the place of the ones given to Load.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Daughters;

namespace Jalvezo.Common
{
    public class BackgroundTextureLoadItem : ILoadItem
    {
        /// <summary>
        /// SimpleLoader用のコンストラクタ(非同期&強制ロード)
        /// </summary>
        public BackgroundTextureLoadItem(ResourceFormat format, string fileName, Action<Texture2D> onSuccess = null, Action onFailure = null)
        {
            this.format = format;
            this.fileName = fileName;
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
        }

        /// <summary>
        /// DataLoader用のコンストラクタ
        /// </summary>
        public BackgroundTextureLoadItem(ResourceFormat format, string fileName, LifeTimeEnum lifetime, CategoryEnum category, Action<Texture2D> onSuccess = null, Action onFailure = null)
        {
            this.Initialized = true;
            this.format = format;
            this.fileName = fileName;
            this.Lifetime = lifetime;
            this.Category = category;
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
        }

        public bool Initialized { get; private set; }
        public LifeTimeEnum Lifetime { get; set; }
        public CategoryEnum Category { get; set; }
        ResourceFormat format;
        string fileName;
        Action<Texture2D> onSuccess;
        Action onFailure;

        public List<string> GetDownloadFiles()
        {
            switch (this.format)
            {
                case ResourceFormat.Bundle:
                    // Bundle format is the only case that lists a bundle to download; every other
                    // format returns an empty list.
                    return new List<string>() { BundlePathTool.GetTextureAssetBundleName(TextureFileSystem.GetBackgroundTexturePath(ResourceFormat.Local, fileName)) };
                case ResourceFormat.Request:
                default:
                    return new List<string>();
            }
        }

        public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, Action setStatusOnSuccess, Action setStatusOnFailure)
        {
            // Appending with += keeps any callback given to the constructor, and that callback
            // runs before setStatusOnSuccess. If the constructor was given null, the result is
            // just the status handler.
            this.onSuccess += (obj) =>
            {
                setStatusOnSuccess();
            };
            this.onFailure += setStatusOnFailure;

            // Initialized is true only for items built with a lifetime and category. In that case
            // those stored values override the lifetime and category arguments of Load.
            if (this.Initialized)
            {
                TextureLoader.Load(TextureFileSystem.GetBackgroundTexturePath(format, fileName), Lifetime, Category, priority, onSuccess, onFailure);
            }
            else
            {
                TextureLoader.Load(TextureFileSystem.GetBackgroundTexturePath(format, fileName), lifetime, category, priority, onSuccess, onFailure);
            }
        }
    }
}
