/*
 * Builds singly linked chains of tutorial dialog pages and click-mask steps from master records
 * read through connection objects. Each chain starts at the one record whose id no record's
 * next_id refers to. It then follows next_id through a dictionary of records keyed by id, building
 * nodes recursively until a next_id matches no record. Each dialog page gets an inactive
 * placeholder GameObject per distinct prefab name, and every queued prefab load goes into one load
 * sequence started after the chain is built. An empty record set, zero or several start records,
 * or any other exception makes the public methods return null.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Jalvezo.Common;


public class TutorialInfo
{
    /// <summary>
    /// One dialog page; NextInfo is the following page and stays null on the last one, and
    /// ImageContents is filled in by NestDialogInfo after construction.
    /// </summary>
    public class DialogInfo
    {
        public string Title { get; private set; }
        public string Topic { get; private set; }
        public string Text { get; private set; }
        public GameObject ImageContents;
        public DialogInfo NextInfo;

        public DialogInfo(Peldaria.TutorialDialogMaster master)
        {
            Title = master.Title;
            Topic = master.SubTitle;
            Text = master.Description;
            ImageContents = null;
            NextInfo = null;
        }
    }

    /// <summary>
    /// One click-mask step, linked to the next step through NextInfo; IsUsed starts false and
    /// nothing here changes it.
    /// </summary>
    public class ClickMaskInfo
    {
        public string Description { get; private set; }
        public string MarkerKey { get; private set; }
        public bool IsDrawHole { get; private set; }
        public bool IsDrawDescription { get; private set; }
        public bool IsTapHole { get; private set; }
        public ClickMaskInfo NextInfo;
        public bool IsUsed;

        public ClickMaskInfo(Peldaria.TutorialScreenMaster master)
        {
            Description = master.Description;
            MarkerKey = master.mark_key;
            // A hole is drawn unless mark_key equals the name of the EMPTY marker key.
            IsDrawHole = (master.mark_key != TutorialMarkerKey.EMPTY.ToString());
            IsDrawDescription = !string.IsNullOrEmpty(Description);
            // Taps pass through the hole only when the tap kind is marker and a hole is actually
            // drawn.
            IsTapHole = ((master.tap_kind == Peldaria.TutorialScreenTapKind.marker) && IsDrawHole);
            NextInfo = null;
            IsUsed = false;
        }
        public bool MarkerKeyIsEquals(string markerkey)
        {
            return (MarkerKey == markerkey);
        }
    }

    #region 会話パネルの情報生成
    public static TutorialInfo.DialogInfo CreateDialogInfo(Peldaria.TutorialType type)
    {
        try
        {
            using (var connection = new TutorialDialogMasterConnection())
            {
                var items = connection.GetByType(type);
                if (items.Count() < 1)
                {
                    return null;
                }

                // The start is any id that no next_id points to; for records 1→2, 2→3 and 3→0, the
                // ids {1,2,3} minus {2,3,0} leave {1}.
                var start_id =
                    items.Select(m => m.id)
                    .Except(items.Select(m => m.next_id));

                // Two separate chains give two starts, and a loop such as 1→2, 2→1 gives none;
                // both throw here and end as null in the catch below.
                if (start_id.Count() > 1)
                {
                    throw new Exception("next_idで参照されていないidが複数見つかりました");
                }
                else if (start_id.Count() < 1)
                {
                    throw new Exception("開始のマスタが見つかりません");
                }

                // ToDictionary throws on duplicate ids, which the catch also turns into null.
                var master_dict = items.ToDictionary(m => m.id);
                var master = master_dict[start_id.First()];

                // Pages naming the same prefab share one placeholder, so each prefab name is
                // queued for loading only once.
                var prefab_cache = new Dictionary<string, GameObject>();
                var loadItemList = new List<PrefabTutorialLoadItem>();
                var info = NestDialogInfo(master, master_dict, loadItemList, prefab_cache);
                // Loading starts only after the whole chain is built, so every queued item joins a
                // single sequence.
                LoadImageContentsPrefab(loadItemList);

                return info;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }
    /// <summary>
    /// Recursion depth equals the chain length; currentMaster is reused as the out variable that
    /// receives the next record.
    /// </summary>
    private static DialogInfo NestDialogInfo(
        Peldaria.TutorialDialogMaster currentMaster,
        Dictionary<long, Peldaria.TutorialDialogMaster> masterDict,
        List<PrefabTutorialLoadItem> loadItemList,
        Dictionary<string, GameObject> prefabCache
    ){
        var info = new DialogInfo(currentMaster);
        GameObject prefabCacheImageContents;
        if (prefabCache.TryGetValue(currentMaster.prefab, out prefabCacheImageContents)) {
            info.ImageContents = prefabCacheImageContents;
        } else {
            info.ImageContents = GetImageContentsWithCreateLoadItem(currentMaster.prefab, loadItemList);
            prefabCache.Add(currentMaster.prefab, info.ImageContents);
        }

        // A next_id missing from the dictionary ends the chain here.
        if (masterDict.TryGetValue(currentMaster.next_id, out currentMaster))
        {
            info.NextInfo = NestDialogInfo(currentMaster, masterDict, loadItemList, prefabCache);
        }

        return info;
    }
    /// <summary>
    /// Returns an inactive empty GameObject whose transform is passed to the load item. The success
    /// callback calls Init(2) on the TutorialDialogImageController found on the object it receives,
    /// and a failure only logs a warning.
    /// </summary>
    private static GameObject GetImageContentsWithCreateLoadItem(string prefab, List<PrefabTutorialLoadItem> loadItemList)
    {
        var imageContents = new GameObject();
        imageContents.SetActive(false);
        loadItemList.Add(new PrefabTutorialLoadItem(
            ResourceFormat.Bundle,
            prefab,
            imageContents.transform,
            true,
            (obj) => {
                var ctrl = obj.GetComponent<TutorialDialogImageController>();
                ctrl.Init(2);
            },
            () => {
                Debug.LogWarning("tutorial image contetns prefab load failed");
            }
        ));
        return imageContents;
    }
    /// <summary>
    /// Adds every queued item to one LoadSequence and then starts its download and load.
    /// </summary>
    private static void LoadImageContentsPrefab(List<PrefabTutorialLoadItem> loadItemList)
    {
        var loadSequence = LoadSequence.Create(Daughters.LifeTimeEnum.Medium, Daughters.CategoryEnum.Default, true);
        loadItemList.ForEach(item => loadSequence.AddLoadItem(item));
        loadSequence.ExecDownloadAndLoad();
    }
    #endregion 会話パネルの情報生成

    #region クリック防止マスクの情報生成
    /// <summary>
    /// クリックマスクパネルの情報を作る
    /// </summary>
    public static TutorialInfo.ClickMaskInfo CreateClickMaskInfo(Peldaria.TutorialScreenPhase phase, bool isReturn)
    {
        try
        {
            using (var connection = new TutorialScreenMasterConnection())
            {
                var items = connection.GetByPhase(phase);
                if (items.Count() < 1)
                {
                    return null;
                }

                // Only records whose for_return equals isReturn can be the start, but next_id
                // links may still lead to any record of the phase, because the dictionary holds
                // them all.
                var start_id =
                    items.Where(m => m.for_return == isReturn)
                    .Select(m => m.id)
                    .Except(items.Select(m => m.next_id));

                if (start_id.Count() > 1)
                {
                    throw new Exception("next_idで参照されていないidが複数見つかりました");
                }
                else if (start_id.Count() < 1)
                {
                    throw new Exception("開始のマスタが見つかりません");
                }

                // Duplicate ids make ToDictionary throw, which also ends as null.
                var master_dict = items.ToDictionary(m => m.id);
                var master = master_dict[start_id.First()];

                return NestClickMaskInfo(master, master_dict);
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// クリックマスクパネルの情報を入れ子にしていく
    /// </summary>
    private static ClickMaskInfo NestClickMaskInfo(
        Peldaria.TutorialScreenMaster currentMaster,
        Dictionary<long, Peldaria.TutorialScreenMaster> masterDict
    )
    {
        // Recursion stops at the first next_id that has no matching record.
        var info = new ClickMaskInfo(currentMaster);

        if (masterDict.TryGetValue(currentMaster.next_id, out currentMaster))
        {
            info.NextInfo = NestClickMaskInfo(currentMaster, masterDict);
        }

        return info;
    }
    #endregion クリックマスクの情報生成
}
