/*
 * Shows one page of party-edit candidates in a grid of reused list items and shows the label for
 * the active sort mode. Init binds DrawnCharacterList and SortType and then builds
 * ListItemMaxCount prefab items once. Every list change rewrites all items and gives null to those
 * past the end of the new page.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyEditSelectController : MonoBehaviour
{
    [SerializeField] private UIGrid grid;
    private List<SelectItemController> containerList;

    [SerializeField] private UILabel sortCreatedLabel;
    [SerializeField] private UILabel sortRarityLabel;
    [SerializeField] private UILabel sortCharacterLabel;
    [SerializeField] private UILabel sortLevelLabel;

    private static readonly string ListItemPrefab = "Default/Prefabs/UI/PartyEdit/PartyEditListItem";

    public void Init(PartyEditViewModel viewModel, PartyEditView view)
    {
        viewModel.DrawnCharacterList.Bind(UpdateDrawnListItems);
        viewModel.SortType.Bind(UpdateSortButtonLabel);

        CreateListItemContainer(view);
    }

    private void CreateListItemContainer(PartyEditView view){
        // A fixed pool of one page of items, created once and reused for every page.
        containerList = new List<SelectItemController>();

        for(int i = 0; i < PartyEditSceneController.ListItemMaxCount; i++){
            GameObject obj = Jalvezo.Utils.Unity.LoadPrefab(ListItemPrefab);
            SelectItemController controller = obj.GetComponent<SelectItemController>();
            // Every item reports clicks to view.OnClickGridItem.
            controller.Init(view.OnClickGridItem);
            containerList.Add(controller);
            Jalvezo.Utils.Unity.AddChild(grid.gameObject, obj);
        }
    }

    private void UpdateDrawnListItems(object sender, Jackpot.ListChangedEventArgs<PartyEditCharacterInfo> args)
    {
        var newDrawnList = sender as Jackpot.BindableList<PartyEditCharacterInfo>;
        // Only logs; entries beyond the pool are not shown.
        if(newDrawnList.Count > containerList.Count){
            Debug.LogError("Count Error");
        }

        for(int i = 0; i < containerList.Count; i++){
            var controller = containerList[i];
            // Items past the end of the page receive null.
            var info = (i < newDrawnList.Count) ? newDrawnList[i] : null;
            controller.SetInfo(info);
            // Entries for the selected character in a different job are marked as job-change
            // tutorial targets.
            if(info != null && info.IsCurrentCharacter && !info.IsCurrentJob){
                TutorialHoleMarker.Marking(controller.Thumbnail.gameObject, TutorialMarkerKey.JobChangeTarget);
            }
        }
    }

    private void UpdateSortButtonLabel(object sender, Jackpot.PropertyChangedEventArgs<PartyEditEnum.SortTypeEnum> args)
    {
        // Only the label that matches the current sort type stays visible.
        this.sortCreatedLabel.gameObject.SetActive(args.NewValue == PartyEditEnum.SortTypeEnum.Created);
        this.sortRarityLabel.gameObject.SetActive(args.NewValue == PartyEditEnum.SortTypeEnum.Rarity);
        this.sortCharacterLabel.gameObject.SetActive(args.NewValue == PartyEditEnum.SortTypeEnum.Character);
        this.sortLevelLabel.gameObject.SetActive(args.NewValue == PartyEditEnum.SortTypeEnum.Level);
    }

    private void Awake()
    {
    }
}
