/*
 * Wraps the load of one 2D character texture named by file name. GetDownloadFiles reports a bundle
 * name only for Bundle format. Load builds the path with GetCharacter2DTexutrePath for the stored
 * format and hands it to TextureLoader. Load chains the status setters onto the caller's
 * callbacks. When Initialized is true, the constructor's lifetime and category are used instead of
 * the ones given to Load.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Daughters;

namespace Jalvezo.Common
{
    public class Character2DTextureLoadItem : ILoadItem
    {
        /// <summary>
        /// SimpleLoader用のコンストラクタ(非同期&強制ロード)
        /// </summary>
        public Character2DTextureLoadItem(ResourceFormat format, string fileName, Action<Texture2D> onSuccess = null, Action onFailure = null)
        {
            this.format = format;
            this.fileName = fileName;
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
        }

        /// <summary>
        /// DataLoader用のコンストラクタ
        /// </summary>
        public Character2DTextureLoadItem(ResourceFormat format, string fileName, LifeTimeEnum lifetime, CategoryEnum category, Action<Texture2D> onSuccess = null, Action onFailure = null)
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
                    {
                        // Any format other than Bundle, including Request, returns an empty
                        // download list.
                        var path = TextureFileSystem.GetCharacter2DTexutrePath(ResourceFormat.Local, fileName);
                        return new List<string>() { BundlePathTool.GetTextureAssetBundleName(path) };
                    }
                default:
                    return new List<string>();
            }
        }

        public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, Action setStatusOnSuccess, Action setStatusOnFailure)
        {
            // The caller's success callback, if one was given, runs before setStatusOnSuccess. The
            // loaded texture is not passed on to the status setter.
            this.onSuccess += (obj) =>
            {
                setStatusOnSuccess();
            };
            this.onFailure += setStatusOnFailure;

            // Initialized is set only by the constructor that takes a lifetime and category. For
            // such items, the lifetime and category passed to Load are ignored in favour of the
            // stored ones.
            if (this.Initialized)
            {
                TextureLoader.Load(TextureFileSystem.GetCharacter2DTexutrePath(format, fileName), Lifetime, Category, priority, onSuccess, onFailure);
            }
            else
            {
                TextureLoader.Load(TextureFileSystem.GetCharacter2DTexutrePath(format, fileName), lifetime, category, priority, onSuccess, onFailure);
            }
        }
    }
}
