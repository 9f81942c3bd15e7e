/*
 * Holds the accessory box's shared state as bindable values: the full accessory list, a separate
 * list of visible entries, and the current sort and filter choices, so views can bind to their
 * changes.
 */
using System;
using Jackpot;
using Jalvezo.Common;

public class AccessoryBoxViewModel
{
    public BindableList<BaseAccessoryListController.AccessoryDetail> AccessoryDetails { get; private set; }
    public BindableList<BaseAccessoryListController.AccessoryDetail> VisibleAccessoryDertails { get; private set; }

    public BindableObject<AccessorySortUtil.Type> currentSortType { get; private set; }
    public BindableObject<AccessoryWhereUtil.Type> currentWhereType { get; private set; }

    public AccessoryBoxViewModel()
    {
        AccessoryDetails = new BindableList<BaseAccessoryListController.AccessoryDetail>();
        VisibleAccessoryDertails = new BindableList<BaseAccessoryListController.AccessoryDetail>(true);
        // Sort and where choices both start at None until a view or dialog sets them.
        currentSortType = new BindableObject<AccessorySortUtil.Type>(AccessorySortUtil.Type.None);
        currentWhereType = new BindableObject<AccessoryWhereUtil.Type>(AccessoryWhereUtil.Type.None);
    }
}
