/*
 * Holds the accessory box's list logic on a shared view model. The full list of accessory details
 * is built from the user's accessories, with an equipped flag taken from every party's characters.
 * A filtered and sorted copy is then written to the visible list that the views bind to. Selling
 * runs in order: selected ids are sent in one request, the response updates coins and the user's
 * accessories, the lists are rebuilt, and the caller gets an action that opens a toast.
 */
using MiniJSON;
using Peldaria;
using Jalvezo.Common;
using System.Collections.Generic;
using System.Linq;

public class AccessoryBoxCommand {
	public AccessoryBoxViewModel boxVM;

    /// <summary>
    /// No initializer, so this holds the enum's default value.
    /// </summary>
    private static readonly AccessoryWhereUtil.Type DefaultWhereType;
    private static readonly AccessorySortUtil.Type DefaultSortType = AccessorySortUtil.Type.Newest;

	public AccessoryBoxCommand( AccessoryBoxViewModel boxVM) {
		this.boxVM = boxVM;
	}

    public void InitAccessories(IEnumerable<PersonAccessory> accessories) {
        boxVM.AccessoryDetails.Edit(CreateAccessoryCells(accessories));
        UpdateSortType(DefaultWhereType, DefaultSortType);
    }

    public void SetAccessories(IEnumerable<PersonAccessory> accessories) {
        boxVM.AccessoryDetails.Edit(CreateAccessoryCells(accessories));
        SortAndWhereAccessories();
    }

    public void UpdateSortType(AccessoryWhereUtil.Type whereType, AccessorySortUtil.Type sortType) {
        // Returns without filtering again when both types are unchanged.
        if(boxVM.currentWhereType.Value == whereType && boxVM.currentSortType.Value == sortType) return;
        boxVM.currentSortType.Value = sortType;
        boxVM.currentWhereType.Value = whereType;
        SortAndWhereAccessories();
    }

    public void UpdateSellingAccessory(BaseAccessoryListController.AccessoryDetail updateDetail) {
        // Equipped accessories cannot be selected for sale.
        if (updateDetail.IsEquip) return;
        // Flips the selection of the detail whose accessory id matches.
        boxVM.AccessoryDetails.Update(detail => detail.Accessory.id == updateDetail.Accessory.id,
                              detail => detail.IsSelect = !detail.IsSelect);
    }

    public void UnselectSellingAccessory() {
        boxVM.AccessoryDetails.UpdateAll(detail => detail.IsSelect = false);
    }

    public void RequestSell(System.Action<System.Action> callback) {
        // The ids are captured here, so later changes to the selection do not affect this sale.
        List<long> sellingItemIds = boxVM.AccessoryDetails.Where(detail => detail.IsSelect).Select(detail => detail.Accessory.id).ToList();
        Dictionary<string, object> parms = new Dictionary<string, object> {{ "accessory_ids", Json.Serialize(sellingItemIds)}};
        ApiRequest.Call<AccessorySellResponse>(parms, (response) => {
            var responseEntity = new AccessorySellResponse(response);
            // Taken before the coin is overwritten: 1000 coins before and 1300 after gives a price
            // of 300.
            int sellPrice = responseEntity.current_coin - User.Instance.PersonInfo.coin;
            User.Instance.PersonInfo.coin = responseEntity.current_coin;
            SceneManager.UpdateHeader();

            foreach (long id in sellingItemIds) {
                PersonAccessory sellPAccessory = User.Instance.Accessories.Find(accessory => accessory.id == id);
                User.Instance.Accessories.Remove(sellPAccessory);
            }

            // Rebuilds from the remaining accessories and keeps the current filter and sort.
            SetAccessories(User.Instance.Accessories);

            int sellCount = sellingItemIds.Count;
            // The caller gets the toast-opening action and decides when to run it.
            callback(() => {
                Toast.Open("Default/Prefabs/UI/Common/SelledToast", go => {
                    go.GetComponent<SelledToastView>().Initialize(sellPrice, sellCount, SelledToastView.SelledType.ACCESSORY);
                });
            });
        });
    }

    private List<BaseAccessoryListController.AccessoryDetail> CreateAccessoryCells(IEnumerable<PersonAccessory> accessories) {
        List<long> equipIds = new List<long>();
        // Collects the accessory id of every character in every party.
        foreach (var party in User.Instance.Parties.Select(pt => pt.characters)) {
            equipIds.AddRange(party.Select(chara => chara.AccessoryId));
        }
        return accessories.Select(accessory => {
            // The second argument is true when any party character uses this accessory.
            var detail = new BaseAccessoryListController.AccessoryDetail(accessory, equipIds.Any(id => id == accessory.id));
            return detail;
        }).ToList();
    }

    private void SortAndWhereAccessories() {
        // A type with no entry in either dictionary throws KeyNotFoundException.
        var predicate = AccessoryWhereUtil.PredicateDict[boxVM.currentWhereType.Value];
        var keySelector = AccessorySortUtil.KeySelectorDict[boxVM.currentSortType.Value];
        // Filters by the predicate, then orders by the key from highest to lowest.
        var sortedWhereAccessories = boxVM.AccessoryDetails.Where(detail => predicate(detail.Accessory)).OrderByDescending(detail => keySelector(detail.Accessory));
        boxVM.VisibleAccessoryDertails.Edit(sortedWhereAccessories);
    }
}
