/*
 * Describes one UI atlas load by name, for a loader that collects bundle names before calling
 * Load. Unlike the texture items, this class builds no path in Load: it passes the format, the
 * atlas name and the callbacks straight to AtlasLoader. Initialized is set only by the constructor
 * that takes a lifetime and category, and it decides whether Load uses the stored or the passed
 * lifetime and category.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Daughters;

namespace Jalvezo.Common
{
    public class AtlasLoadItem : ILoadItem
    {
        public static readonly Type LoadType = typeof(UIAtlas);

        /// <summary>
        /// SimpleLoader用のコンストラクタ(非同期&強制ロード)
        /// </summary>
        public AtlasLoadItem(ResourceFormat format, string atlasName, Action<UIAtlas> onSuccess = null, Action onFailure = null)
        {
            this.format = format;
            this.atlasName = atlasName;
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
        }

        /// <summary>
        /// DataLoader用のコンストラクタ
        /// </summary>
        public AtlasLoadItem(ResourceFormat format, string atlasName, LifeTimeEnum lifetime, CategoryEnum category, Action<UIAtlas> onSuccess = null, Action onFailure = null)
        {
            this.format = format;
            this.atlasName = atlasName;
            this.Lifetime = lifetime;
            this.Category = category;
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
            this.Initialized = true;
        }

        public bool Initialized { get; private set; }

        public LifeTimeEnum Lifetime { get; set; }

        public CategoryEnum Category { get; set; }

        ResourceFormat format;
        string atlasName;
        Action<UIAtlas> onSuccess;
        Action onFailure;

        public List<string> GetDownloadFiles()
        {
            switch (this.format)
            {
                // This switch tests for Local, not Bundle. The bundle name is extracted from the
                // atlas prefab path built for ResourceFormat.Bundle. Request and every other
                // format report no files.
                case ResourceFormat.Local:
                    return new List<string>() { BundlePathTool.ExtractAssetBundleName(AtlasFileSystem.GetPrefabPath(ResourceFormat.Bundle, atlasName)) };
                case ResourceFormat.Request:
                default:
                    return new List<string>();
            }
        }

        public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, Action setStatusOnSuccess, Action setStatusOnFailure)
        {
            // The status setters are combined onto the stored callbacks, so the caller's handler
            // runs first. A null handler from the constructor combines to just the status setter.
            this.onSuccess += (obj) =>
            {
                setStatusOnSuccess();
            };
            this.onFailure += setStatusOnFailure;

            // Initialized items keep the lifetime and category they were built with, and the
            // arguments passed here are not used.
            if (this.Initialized)
            {
                AtlasLoader.Load(format, atlasName, Lifetime, Category, priority, onSuccess, onFailure);
            }
            else
            {
                AtlasLoader.Load(format, atlasName, lifetime, category, priority, onSuccess, onFailure);
            }
        }
    }
}
