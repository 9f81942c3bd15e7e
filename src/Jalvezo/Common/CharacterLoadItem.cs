/*
 * Describes one 3D character model load, built from a CharacterModelInfo, together with the scene
 * settings that CharacterLoader applies. These settings are a parent transform, an activation
 * flag, a layer and an outline layer, plus a partial-load flag. GetDownloadFiles asks
 * CharacterFileSystem for the bundle paths of the model info. Load passes every stored setting to
 * CharacterLoader, after chaining the status setters onto the caller's callbacks. The constructor
 * that takes a lifetime and category sets Initialized, which makes those stored values override
 * the ones given to Load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Daughters;

namespace Jalvezo.Common
{
    public class CharacterLoadItem : ILoadItem
    {
        public static readonly Type LoadType = typeof(GameObject);


        /// <summary>
        /// MasterLoader用のコンストラクタ
        /// </summary>
        public CharacterLoadItem(
            ResourceFormat format, CharacterModelInfo info,
            Transform parent = null, bool activate = false, int layer = -1, int outlineLayer = -1,
            Action<GameObject> onSuccess = null, Action onFailure = null, bool isPartialLoad = false)
        {
            // Only this constructor assigns a new Guid. The lifetime-and-category constructor
            // leaves guid at its default value.
            guid = System.Guid.NewGuid();

            this.format = format;
            this.info = info;

            // These defaults are null parent, inactive, layer -1 and outline layer -1. They are
            // stored as given and forwarded unchanged to CharacterLoader.
            this.parent = parent;
            this.activate = activate;
            this.layer = layer;
            this.outlineLayer = outlineLayer;

            this.onSuccess = onSuccess;
            this.onFailure = onFailure;

            this.isPartialLoad = isPartialLoad;
        }

        /// <summary>
        /// DataLoader用のコンストラクタ
        /// </summary>
        public CharacterLoadItem(
            ResourceFormat format, CharacterModelInfo info,
            LifeTimeEnum lifetime, CategoryEnum category,
            Transform parent = null, bool activate = false, int layer = -1, int outlineLayer = -1,
            Action<GameObject> onSuccess = null, Action onFailure = null, bool isPartialLoad = false)
        {
            this.Initialized = true;

            this.format = format;
            this.info = info;

            this.Lifetime = lifetime;
            this.Category = category;

            this.parent = parent;
            this.activate = activate;
            this.layer = layer;
            this.outlineLayer = outlineLayer;

            this.onSuccess = onSuccess;
            this.onFailure = onFailure;

            this.isPartialLoad = isPartialLoad;
        }

        public bool Initialized { get; private set; }

        public LifeTimeEnum Lifetime { get; set; }

        public CategoryEnum Category { get; set; }

        System.Guid guid;
        ResourceFormat format;
        CharacterModelInfo info;
        Transform parent;
        bool activate;
        int layer;
        int outlineLayer;
        Action<GameObject> onSuccess;
        Action onFailure;
        bool isPartialLoad;

        public List<string> GetDownloadFiles()
        {
            // Download files come from the model info for every format, unlike the texture items
            // that return none outside Bundle.
            return CharacterFileSystem.GetBundlePaths(info);
        }

        public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, Action setStatusOnSuccess, Action setStatusOnFailure)
        {
            // The handler is added to any callback given to the constructor, so the caller's
            // callback runs first. The GameObject argument is not passed on to the status setter.
            this.onSuccess += (obj) =>
            {
                setStatusOnSuccess();
            };
            this.onFailure += setStatusOnFailure;

            // When Initialized is true, the stored Lifetime and Category win over the arguments.
            // Every other setting is forwarded the same way in both branches.
            if (this.Initialized)
            {
                CharacterLoader.Load(format, info, Lifetime, Category, priority, parent, activate, layer, outlineLayer, onSuccess, onFailure, isPartialLoad);
            }
            else
            {
                CharacterLoader.Load(format, info, lifetime, category, priority, parent, activate, layer, outlineLayer, onSuccess, onFailure, isPartialLoad);
            }
        }
    }
}
