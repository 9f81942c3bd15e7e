/*
 * Describes one tips texture for a load sequence. It reports which asset bundle must be downloaded
 * first, then loads the texture through TextureLoader and forwards the result both to its own
 * callbacks and to the status callbacks the sequence passes to Load. The constructor chosen
 * decides whose lifetime and category are used: the short one leaves Initialized false so that
 * Load's arguments apply, and the long one fixes them on the item.
 */
using UnityEngine;
using Daughters;
using System;
using System.Collections.Generic;

namespace Jalvezo.Common
{
    public class TipsTextureLoadItem : ILoadItem
    {
        ResourceFormat format;
        string fileName;

        Action<Texture2D> onSuccess;
        Action onFailure;

        public bool Initialized
        {
            get;
            private set;
        }

        public LifeTimeEnum Lifetime
        {
            get;
            set;
        }

        public CategoryEnum Category
        {
            get;
            set;
        }

        public TipsTextureLoadItem(
            ResourceFormat format,
            string fileName,
            Action<Texture2D> onSuccess = null,
            Action onFailure = null)
        {
            this.format = format;
            this.fileName = fileName;
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
        }

        public TipsTextureLoadItem(
            ResourceFormat format,
            string fileName,
            LifeTimeEnum lifetime, 
            CategoryEnum category,
            Action<Texture2D> onSuccess = null, 
            Action onFailure = null)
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
            // Only the bundle format needs a download; for it the bundle name is derived from the
            // Local-format path of the same file name, and any other format returns an empty list.
            if (format == ResourceFormat.Bundle)
            {
                // ダウンローダでダウンロード指定されている情報を元にファイル名を取得しておく
                var texturePath = TextureFileSystem.GetTipsTexturePath(ResourceFormat.Local, this.fileName);
                var bundleName = BundlePathTool.GetTextureAssetBundleName(texturePath);
                return new List<string>() { bundleName };
            }

            return new List<string>();
        }

        public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, System.Action setStatusOnSuccess, System.Action setStatusOnFailure)
        {
            // The status callbacks are appended to the item's own delegates, so the caller's
            // success or failure handler runs before the sequence is told; a null handler given to
            // the constructor leaves just the status callback.
            this.onSuccess += obj =>
            {
                setStatusOnSuccess();
            };

            this.onFailure += setStatusOnFailure;

            if (this.Initialized)
            {
                // 初期化されている場合は指定されていたプロパティ情報で読み込む
                TextureLoader.Load(
                    TextureFileSystem.GetTipsTexturePath(this.format, this.fileName),
                    this.Lifetime, 
                    this.Category,
                    priority,
                    this.onSuccess,
                    this.onFailure);
            }
            else
            {
                TextureLoader.Load(
                    TextureFileSystem.GetTipsTexturePath(this.format, this.fileName),
                    lifetime, 
                    category,
                    priority,
                    this.onSuccess,
                    this.onFailure);
            }
        }
    }
}
