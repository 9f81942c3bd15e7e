/*
 * Describes one effect load by numeric effect id, with an optional parent transform and an
 * activation flag for the resulting GameObject. GetDownloadFiles takes the bundle paths for the id
 * from EffectFileSystem, the same way for every format. Load chains the status setters onto the
 * caller's callbacks. It then calls EffectLoader with either the stored or the passed lifetime and
 * category, depending on Initialized, which only the lifetime-and-category constructor sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Daughters;

namespace Jalvezo.Common
{
    public class EffectLoadItem : ILoadItem
    {
        public static readonly Type LoadType = typeof(GameObject);


        /// <summary>
        /// MasterLoader用のコンストラクタ
        /// </summary>
        public EffectLoadItem(
            ResourceFormat format, long effectId,
            Transform parent = null, bool activate = false,
            Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            this.format = format;
            this.effectId = effectId;
            // With the defaults, parent is null and activate is false. Both values are handed to
            // EffectLoader unchanged.
            this.parent = parent;
            this.activate = activate;

            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
        }

        /// <summary>
        /// DataLoader用のコンストラクタ
        /// </summary>
        public EffectLoadItem(
            ResourceFormat format, long effectId,
            LifeTimeEnum lifetime, CategoryEnum category,
            Transform parent = null, bool activate = false,
            Action<GameObject> onSuccess = null, Action onFailure = null)
        {
            this.Initialized = true;

            this.format = format;
            this.effectId = effectId;

            this.Lifetime = lifetime;
            this.Category = category;

            this.parent = parent;
            this.activate = activate;

            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
        }

        public bool Initialized { get; private set; }

        public LifeTimeEnum Lifetime { get; set; }

        public CategoryEnum Category { get; set; }

        ResourceFormat format;
        long effectId;
        Transform parent;
        bool activate;
        Action<GameObject> onSuccess;
        Action onFailure;

        public List<string> GetDownloadFiles()
        {
            // The format is not consulted, so the same id gives the same list whatever format the
            // item was built with.
            return EffectFileSystem.GetBundlePaths(effectId);
        }

        public void Load(LifeTimeEnum lifetime, CategoryEnum category, PriorityEnum priority, Action setStatusOnSuccess, Action setStatusOnFailure)
        {
            // Combining onto a possibly null delegate leaves just this handler. Otherwise the
            // caller's callback runs first and this handler runs after it.
            this.onSuccess += (obj) =>
            {
                setStatusOnSuccess();
            };
            this.onFailure += setStatusOnFailure;

            // Items built with a lifetime and category keep those values, and the arguments passed
            // to Load are used only when Initialized is false.
            if (this.Initialized)
            {
                EffectLoader.Load(format, effectId, Lifetime, Category, priority, parent, activate, onSuccess, onFailure);
            }
            else
            {
                EffectLoader.Load(format, effectId, lifetime, category, priority, parent, activate, onSuccess, onFailure);
            }
        }
    }
}
