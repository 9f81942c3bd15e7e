using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list panel of the scenario archive (categories' groups, a group's scenarios): a fixed pool of
/// item rows made once (LoadItems), filled in order by SetData and hidden by Hide; a tap on a row
/// reaches OnClickItem with the row's data. SlideIn slides the panel's rows in, and IsEnable is
/// false (taps dropped) until it has ended.
/// </summary>
public abstract class ScenarioArchiveListViewBaseController : MonoBehaviour
{
    protected static readonly string DefaultListItemPrefabPath = "Default/Prefabs/UI/ScenarioArchive/ListItem";

    [SerializeField]
    protected UIGrid grid;

    [SerializeField]
    protected UIScrollView scrollView;

    [SerializeField]
    protected GameObject noneItemLabel;

    [SerializeField]
    protected ListSlideController listSlideController;

    /// <summary>How many rows the pool holds, the most a list shows.</summary>
    [SerializeField]
    protected int itemCount = 30;

    protected List<ScenarioListItemBaseController> items = new List<ScenarioListItemBaseController>();

    protected ScenarioArchiveView view;

    protected ScenarioArchiveViewModel viewModel;

    /// <summary>Whether taps on the rows are taken.</summary>
    public bool IsEnable { get; protected set; }

    public virtual void Init(ScenarioArchiveView view, ScenarioArchiveViewModel viewModel)
    {
        this.view = view;
        this.viewModel = viewModel;
    }

    public void SlideIn()
    {
        IsEnable = false;
        listSlideController.AttachToChildWithDelay();
        listSlideController.StartTransition(() =>
        {
            IsEnable = true;
        });
    }

    /// <summary>Scrolls the list back to its start.</summary>
    public void ResetPosition()
    {
        scrollView.ResetPosition();
    }

    protected abstract void OnClickItem(object data);

    /// <summary>Makes the pool of rows from the prefab, all hidden.</summary>
    protected void LoadItems(string prefabPath)
    {
        for (int i = 0; i < itemCount; i++)
        {
            LoadItem(prefabPath);
        }
        Hide();
    }

    protected virtual void LoadItem(string prefabPath)
    {
        GameObject prefab = Jalvezo.Utils.Unity.LoadPrefab(prefabPath);
        Jalvezo.Utils.Unity.AddChild(grid.gameObject, prefab);
        items.Add(prefab.GetComponent<ScenarioListItemBaseController>());
    }

    /// <summary>Hides every row.</summary>
    protected void Hide()
    {
        foreach (var item in items)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>Shows the next hidden row with the text and data; nothing once the pool is used up.</summary>
    protected void SetData(string mainText, object data)
    {
        foreach (var item in items)
        {
            if (!item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(true);
                item.Init(mainText, data, this.OnClickItem);
                break;
            }
        }
    }
}
