/*
 * Keeps loaded character models alive across scenes under a lazily created singleton object, with
 * one child object per category. Loads run through a LoadSequence whose per-model callback calls
 * AddModel. AddModel parents the model under its category object and appends an (info, category,
 * model) entry to the pool list. Callers then find entries by list index or by info and category.
 * They can read the model, move it to another category, take it out under their own parent, or
 * destroy it; taking it out and destroying it both drop the entry. With CategoryEnum.General,
 * lookups ignore category and take the first entry whose info matches.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using Daughters;
using Jackpot;
using Jalvezo.Common;
using Jalvezo.Utils;

public class CharacterModelPoolManager : MonoBehaviour
{
    private static CharacterModelPoolManager instance;

    public static CharacterModelPoolManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject parent = new GameObject("CharacterModelPoolManager");
                parent.transform.localPosition = new Vector3(0, 1000, 0);
                parent.transform.SetLayer(DefaultLayer);

                instance = parent.AddComponent<CharacterModelPoolManager>();
                // Keeps the pool object and every pooled model alive through scene loads.
                DontDestroyOnLoad(parent);
            }

            return instance;
        }
    }

    private static int DefaultLayer { get { return LayerMask.NameToLayer("Default"); } }

    private GameObject defaultCategoryObj;

    /// <summary>
    /// Holds one parent object per category, created on first use by GetCategoryParent.
    /// </summary>
    Dictionary<CategoryEnum, GameObject> poolCategories;

    /// <summary>
    /// Entries are kept in insertion order. Index-based methods rely on this order, and any removal
    /// shifts the indexes of later entries.
    /// </summary>
    List<Tuple<CharacterModelInfo, CategoryEnum, GameObject>> pool;

    /// <summary>
    /// AddComponent runs Awake at once, so both collections exist before the Instance getter
    /// returns.
    /// </summary>
    private void Awake()
    {
        poolCategories = new Dictionary<CategoryEnum, GameObject>();
        pool = new List<Tuple<CharacterModelInfo, CategoryEnum, GameObject>>();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void LoadModel(CharacterModelInfo info, LifeTimeEnum lifetime, CategoryEnum category, System.Action callback, bool visibleLoadView = false)
    {
        GameObject parent = GetCategoryParent(category);

        var loadSeq = LoadSequence.Create(lifetime, category, true);
        loadSeq.OnLoadFinished = callback;
        // The lambda runs once per loaded model with the info it was loaded for and files the
        // model into the pool. The sequence calls the callback after loading finishes.
        loadSeq.AddLoadItem(LoadItemHelper.GetCharacterModelLoadItem(ResourceFormat.Bundle, info, transform, true, DefaultLayer, -1
                            , (GameObject obj, CharacterModelInfo i) =>
                              {
                                AddModel(i, category, obj);
                              }, null, false));
        loadSeq.ExecDownloadAndLoad();
    }

    public void LoadModels(List<CharacterModelInfo> infoList, LifeTimeEnum lifetime, CategoryEnum category, System.Action callback, bool visibleLoadView = false, bool isPartialLoad = false)
    {
        GameObject parent = GetCategoryParent(category);

        var loadSeq = LoadSequence.Create(lifetime, category, true);
        loadSeq.OnLoadFinished = callback;
        // Same as LoadModel but for a batch; isPartialLoad is passed through to the load item
        // helper.
        loadSeq.AddLoadItems(LoadItemHelper.GetCharacterModelLoadItems(ResourceFormat.Bundle, infoList, transform, true, DefaultLayer, -1
                              , (GameObject obj, CharacterModelInfo i) =>
                                {
                                    AddModel(i, category, obj);
                                }, null, isPartialLoad));
        loadSeq.ExecDownloadAndLoad();
    }

    public void AddModel(CharacterModelInfo info, CategoryEnum category, GameObject obj)
    {
        GameObject parent = GetCategoryParent(category);
        parent.AddChild(obj);
        // The model takes its category parent's layer, which GetCategoryParent copied from the
        // manager's object.
        obj.transform.SetLayer(parent.layer);
        pool.Add(new Tuple<CharacterModelInfo, CategoryEnum, GameObject>(info, category, obj));
    }

    public GameObject ChangeCategory(int index, CategoryEnum afterCategory)
    {
        if (index >= pool.Count)
        {
            Debug.LogError("CharacterModelPoolManager.ChangeCategory: invalid index");
            return null;
        }

        CharacterModelInfo info = pool[index].Item1;
        GameObject model = pool[index].Item3;

        // Removing and re-adding moves the entry to the end of the pool, so its index changes
        // after this call.
        pool.RemoveAt(index);
        AddModel(info, afterCategory, model);

        return model;
    }

    public GameObject ChangeCategory(CharacterModelInfo info, CategoryEnum beforeCategory, CategoryEnum afterCategory)
    {
        // Among entries that share an info, the first one in pool order is chosen.
        var result = beforeCategory == CategoryEnum.General
            ? pool.FirstOrDefault(p => p.Item1.Equals(info))
            : pool.FirstOrDefault(p => (p.Item1.Equals(info) && beforeCategory == p.Item2));
        
        if (result == null)
        {
            Debug.LogError("CharacterModelPoolManager.ChangeCategory: model not found");
            return null;
        }

        GameObject model = result.Item3;

        pool.Remove(result);
        AddModel(info, afterCategory, model);

        return model;
    }
    
    public bool IsPooled(CharacterModelInfo info, CategoryEnum category)
    {
        var result = category == CategoryEnum.General
            ? pool.FirstOrDefault(p => p.Item1.Equals(info))
            : pool.FirstOrDefault(p => (p.Item1.Equals(info) && category == p.Item2));

        return result != null;
    }

    public GameObject GetModel(int index)
    {
        if (index >= pool.Count)
        {
            Debug.LogError("CharacterModelPoolManager.GetModel: invalid index");
            return null;
        }

        return pool[index].Item3;
    }

    public GameObject GetModel(CharacterModelInfo info, CategoryEnum category)
    {
        var result = category == CategoryEnum.General
            ? pool.FirstOrDefault(p => p.Item1.Equals(info))
            : pool.FirstOrDefault(p => (p.Item1.Equals(info) && category == p.Item2));
        
        if (result == null)
        {
            Debug.LogError("CharacterModelPoolManager.GetModel: model not found");
            return null;
        }

        return result.Item3;
    }

    public GameObject MoveModel(int index, GameObject parent, int layer = -1, int outlineLayer = -1)
    {
        if (index >= pool.Count)
        {
            Debug.LogError("CharacterModelPoolManager.MoveModel: invalid index");
            return null;
        }

        GameObject model = pool[index].Item3;

        // Places the model at the new parent's origin, whatever offset it had inside the pool.
        parent.AddChild(model);
        model.transform.localPosition = Vector3.zero;

        // A value of -1 for either layer argument leaves that layer step out.
        if (layer != -1)
        {
            model.transform.SetLayer(layer);
        }

        if (outlineLayer != -1)
        {
            model.transform.SetLayer<SkinnedMeshRenderer>(outlineLayer);
        }

        // Runs after the layer steps above, so the Default layer set here for SpriteRenderer
        // objects is not overwritten by them.
        model.transform.SetLayer<SpriteRenderer>(DefaultLayer);

        // Once its entry is dropped, the pool no longer tracks or destroys this model; the caller
        // now owns it.
        pool.RemoveAt(index);

        return model;
    }

    public GameObject MoveModel(CharacterModelInfo info, CategoryEnum category, GameObject parent, int layer = -1, int outlineLayer = -1)
    {
        var result = category == CategoryEnum.General
            ? pool.FirstOrDefault(p => p.Item1.Equals(info))
            : pool.FirstOrDefault(p => (p.Item1.Equals(info) && category == p.Item2));

        if (result == null)
        {
            Debug.LogError("CharacterModelPoolManager.MoveModel: model not found");
            return null;
        }

        var model = result.Item3;

        parent.AddChild(model);
        model.transform.localPosition = Vector3.zero;

        if (layer != -1)
        {
            model.transform.SetLayer(layer);
        }

        if (outlineLayer != -1)
        {
            model.transform.SetLayer<SkinnedMeshRenderer>(outlineLayer);
        }

        model.transform.SetLayer<SpriteRenderer>(DefaultLayer);

        pool.Remove(result);

        return model;
    }

    public void RemoveModel(int index)
    {
        if (index >= pool.Count)
        {
            Debug.LogError("CharacterModelPoolController.RemoveModel: invalid index");
            return;
        }

        var entry = pool[index];
        var model = entry.Item3;

        // The entry leaves the pool immediately, while Unity destroys the object itself at the end
        // of the frame.
        pool.Remove(entry);

        Destroy(model);
    }

    public void RemoveModel(CharacterModelInfo info, CategoryEnum category)
    {
        var result = category == CategoryEnum.General
            ? pool.FirstOrDefault(p => p.Item1.Equals(info))
            : pool.FirstOrDefault(p => (p.Item1.Equals(info) && category == p.Item2));
        
        if (result == null)
        {
            Debug.LogError("CharacterModelPoolManager.RemoveModel: model not found");
            return;
        }

        var model = result.Item3;

        pool.Remove(result);

        Destroy(model);
    }

    public void Clear(CategoryEnum category)
    {
        // The matching entries are copied first because each RemoveModel call changes pool while
        // the loop runs. Each call removes the first entry with that info and category, so
        // duplicate infos are removed one per iteration.
        var entries = pool.Where(p => p.Item2 == category).ToList();
        for (int len = entries.Count, i = 0; i < len; i++)
        {
            Tuple<CharacterModelInfo, CategoryEnum, GameObject> entry = entries[i];
            RemoveModel(entry.Item1, category);
        }
    }

    public void ClearAll()
    {
        List<GameObject> models = new List<GameObject>();

        foreach (Transform trans in GetComponentsInChildren<Transform>())
        {
            if (trans == transform)
            {
                continue;
            }

            models.Add(trans.gameObject);
        }

        for (int len = models.Count, i = 0; i < len; i++)
        {
            // Always removes the current front entry, since each removal shifts the rest down.
            // Category parent objects and poolCategories stay for later use.
            RemoveModel(0);
        }

        pool.Clear();
    }

    private GameObject GetCategoryParent(CategoryEnum category)
    {
        // General gets no parent created here; any other category gets a child object named after
        // it on first use, on the manager's layer, and later calls return that same object.
        if ((category != CategoryEnum.General) &&
            (false == poolCategories.ContainsKey(category)))
        {
            GameObject parent = new GameObject(category.ToString());
            poolCategories.Add(category, parent);
            gameObject.AddChild(parent);
            parent.transform.SetLayer(gameObject.layer);
        }

        return poolCategories[category];
    }
}
