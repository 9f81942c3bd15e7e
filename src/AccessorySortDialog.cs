/*
 * Dialog for picking the accessory sort order and filter. Enum values map directly to positions in
 * the two toggle lists. Initialize turns on the toggles for the starting values, and each toggle
 * callback converts the toggled entry's index back to an enum. The close button hands the latest
 * choices to the caller's callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Jalvezo.Common;

public class AccessorySortDialog : MonoBehaviour
{
    public const string PrefabPath = "Default/Prefabs/UI/Common/AccessorySortDailog";
    [SerializeField]
    List<UIToggle> sortToggles;
    [SerializeField]
    List<UIToggle> whereToggles;
    private AccessorySortUtil.Type currentSortType;
    private AccessoryWhereUtil.Type currentWhereType;
    private Action<AccessoryWhereUtil.Type, AccessorySortUtil.Type> closeAction;

    public void Initialize(AccessorySortUtil.Type currentSortType, AccessoryWhereUtil.Type currentWhereType,
        Action<AccessoryWhereUtil.Type, AccessorySortUtil.Type> closeAction)
    {
        this.closeAction = closeAction;
        sortToggles[(int)currentSortType].value = true;
        whereToggles[(int)currentWhereType].value = true;
        this.currentSortType = currentSortType;
        this.currentWhereType = currentWhereType;
    }

    public void ChangedSortType(UIToggle handleToggle)
    {
        AccessorySortUtil.Type changedType
            = (AccessorySortUtil.Type)sortToggles.FindIndex(toggle => toggle == handleToggle);
        currentSortType = changedType;
    }

    public void ChangedWhereType(UIToggle handleToggle)
    {
        AccessoryWhereUtil.Type changedType
            = (AccessoryWhereUtil.Type)whereToggles.FindIndex(toggle => toggle == handleToggle);
        currentWhereType = changedType;
    }

    public void OnCloseBtn()
    {
        closeAction.Invoke(currentWhereType, currentSortType);
    }
}
