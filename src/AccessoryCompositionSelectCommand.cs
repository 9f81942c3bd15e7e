/*
 * Drives the screen where a base and a material accessory are picked. The view forwards page
 * changes, item taps, the sort button and the back button here. This class pages and filters the
 * list and writes base and material into the view model, which the upper controller mirrors
 * through its bindings. With a base and then a material chosen, it opens the confirm panel
 * directly if the base has a free slot, or first an overwrite popup if the base's slots equal
 * MaxSlot. Confirming closes the modal scene with CompositionRequest as callback; that calls the
 * API, updates the local accessories and coin, and caches a CompositionParam. The slotNum field is
 * set by OpenSelectCofirm and read later by CompositionRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// Command for AccessoryCompositionSelect
/// </summary>
public class AccessoryCompositionSelectCommand
{
    /// <summary>数値のViewModel</summary>
    private AccessoryCompositionSelectViewModel viewModel;

    /// <summary>数値のViewController(上部)</summary>
    private AccessoryCompositionSelectUpperController upperController;

    /// <summary>数値のViewController(リスト)</summary>
    private AccessoryCompositionListController listController;

    /// <summary>数値のViewController(確認画面)</summary>
    private AccessoryCompositionSelectConfirmController confirmController;

    /// <summary>上書きダイアログのpath</summary>
    private static readonly string OverwritePopupPath = "Default/Prefabs/UI/AccessoryComposition/AccessoryOverwritePopup";

    /// <summary>ダイアログで指定スロット</summary>
    int slotNum;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="viewModel">書き換え対象のViewModel</param>
    public AccessoryCompositionSelectCommand(AccessoryCompositionSelectViewModel viewModel,
        AccessoryCompositionSelectUpperController upperController, AccessoryCompositionListController listController, AccessoryCompositionSelectConfirmController confirmController)
    {
        this.viewModel = viewModel;
        this.upperController = upperController;
        this.listController = listController;
        this.confirmController = confirmController;
    }

    /// <summary>
    /// 開いたいページ番号の値を変更時
    /// </summary>
    /// <param name="pageNum">ページ番号</param>
    public void UpdateListItem(int pageNum)
    {
        // Pages are 1-based: page N starts at index (N - 1) * MaxItem, and pages other than
        // MaxPage always take a full MaxItem items.
        List<BaseAccessoryListController.AccessoryDetail> all = this.listController.ViewList;
        int itemMax = this.listController.MaxItem;
        if (pageNum != listController.MaxPage)
        {
            viewModel.ListItems.Edit(all.GetRange((pageNum - 1) * listController.MaxItem, itemMax));
        }
        else
        {
            if (all.Count == 0)
            {
                itemMax = 0;
            }
            else
            {
                // On the last page the count is the remainder, or a full page when the remainder
                // is zero. For example, 23 items with MaxItem 10 give GetRange(20, 3) for page 3,
                // and 30 items give GetRange(20, 10).
                itemMax = all.Count % listController.MaxItem == 0 ? listController.MaxItem : all.Count % listController.MaxItem;
            }

            viewModel.ListItems.Edit(all.GetRange((pageNum - 1) * listController.MaxItem, itemMax));
        }
    }

    /// <summary>
    /// Handles a tap on an accessory. A null tap is ignored. With no base, the tap becomes the
    /// base. Tapping the selected base clears it. Any other accessory becomes the material unless
    /// it is equipped. The check reads upperController.Base, which mirrors viewModel.BaseAccessory
    /// through the binding.
    /// </summary>
    public void UpdateSelectStatus(BaseAccessoryListController.AccessoryDetail accessory)
    {
        if (accessory == null)
        {
            return;
        }

        // ベースが空ならベースに入れる(選択中ならば解除)
        if (upperController.Base == null)
        {
            accessory.IsSelect = true;
            viewModel.BaseAccessory.Value = accessory;
        }
        else
        {
            // 選択中ならば解除
            if (accessory.IsSelect)
            {
                // Only the base is cleared here; a material already in the view model is left as
                // it is.
                accessory.IsSelect = false;
                viewModel.BaseAccessory.Value = null;
            }
            else
            {
                // 装備中ならエラー
                if (accessory.IsEquip == true)
                {
                    // An equipped accessory is refused with a popup, and the current material is
                    // kept.
                    CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Accessory.ErrorEquipAccessoryMaterialize), null, null, null);
                }
                else
                {
                    // 素材は入れ替える
                    viewModel.MaterialAccessory.Value = accessory;

                    // 枠がいっぱいなら素材のスロットをベースのスキルに足す on OR off
                    if (upperController.Base.Accessory.slot_effects.Count == AccessoryThumbnailController.MaxSlot)
                    {
                        // When the base is full, the overwrite popup lets the player choose a
                        // slot, and OnCloseOverwritePopup continues the flow. Otherwise the write
                        // slot is the next free index, equal to the current count; for example,
                        // two effects give slot 2.
                        GameObject go = CustomStackPopupManager.Instance.Open(OverwritePopupPath, null, OnCloseOverwritePopup, null);
                        var controller = go.GetComponent<AccessoryOverwritePopupController>();
                        controller.Init(upperController.Base.Accessory);
                    }
                    else
                    {
                        // 枠が空いている場合
                        OpenSelectCofirm(upperController.Base.Accessory.slot_effects.Count, false);
                    }
                }
            }
        }

        // The item is written back only if it is in the current page's ListItems. An index of -1
        // means it is on another page.
        int index = viewModel.ListItems.IndexOf(accessory);
        if (index >= 0)
        {
            viewModel.ListItems[index] = accessory;
        }
    }

    /// <summary>
    /// リスト内容を強制更新する
    /// </summary>
    public void UpdateList()
    {
        // Both lookups use the current where and sort types as dictionary keys. The list is
        // filtered, then ordered by the key with the largest first, and the view jumps back to
        // page 1.
        var wherePredicate = AccessoryWhereUtil.PredicateDict[this.viewModel.CurrentWhereType.Value];
        var keySelector = AccessorySortUtil.KeySelectorDict[this.viewModel.CurrentSortType.Value];
        listController.ViewList = listController.AccessoryList
            .Where(detail => wherePredicate.Invoke(detail.Accessory))
            .OrderByDescending(detail => keySelector.Invoke(detail.Accessory)).ToList();
        UpdateListItem(1);
    }

    /// <summary>
    /// ソートのダイアログを表示する
    /// </summary>
    public void OpenSortDialog()
    {
        CustomPopup.Open(
            "Default/Prefabs/UI/Common/AccessorySortDailog",
            go =>
            {
                var dialog = go.GetComponent<AccessorySortDialog>();
                // The dialog starts from the current types and reports the chosen pair to
                // CloseSortDialog.
                dialog.Initialize(this.viewModel.CurrentSortType.Value, this.viewModel.CurrentWhereType.Value, CloseSortDialog);
            }, null, null);
    }

    /// <summary>
    /// アクセサリベース選択用の画面を閉じる
    /// </summary>
    public void CloseSelect()
    {
        SceneManager.CloseModalScene();
    }

    #region Private Methods

    /// <summary>
    /// ソートのダイアログを更新する
    /// </summary>
    /// <param name="whereType">表示条件</param>
    /// <param name="sortType">ソート条件</param>
    private void CloseSortDialog(AccessoryWhereUtil.Type whereType, AccessorySortUtil.Type sortType)
    {
        // An unchanged pair only closes the dialog, so the list and current page are not rebuilt.
        if (this.viewModel.CurrentSortType.Value == sortType && this.viewModel.CurrentWhereType.Value == whereType)
        {
            CustomPopup.Close();
            return;
        }

        // The types must be stored before UpdateList, because UpdateList reads them from the view
        // model.
        this.viewModel.CurrentSortType.Value = sortType;
        this.viewModel.CurrentWhereType.Value = whereType;
        UpdateList();

        CustomPopup.Close();
    }

    /// <summary>
    /// 選択アプリを選択する画面を表示
    /// </summary>
    private void OpenSelectCofirm(int writeSlotNum, bool isOverwrite)
    {
        // Kept in a field because CompositionRequest runs later, as the callback of the modal
        // scene's close.
        slotNum = writeSlotNum;

        this.confirmController.Show();
        // The panel reads base and material from the upper controller, so both must already be set
        // through the view model.
        this.confirmController.Init(writeSlotNum, upperController.Base.Accessory, upperController.Material.Accessory, OnClickConfirmAllow, OnClickConfirmDeny, isOverwrite);
    }

    #endregion

    #region Callback Methods

    /// <summary>
    /// 上書きダイアログを終了したときの処理
    /// </summary>
    /// <param name="popupInstance">上書きダイアログのインスタンス</param>
    private void OnCloseOverwritePopup(GameObject popupInstance)
    {
        // スロット数の選択結果によって、素材のスロットをベースのスキル枠に足す on or off
        var controller = popupInstance.GetComponent<AccessoryOverwritePopupController>();
        // If the popup has no controller, or the player declines, the material is cleared and the
        // screen returns to a base-only selection.
        if (controller != null)
        {
            if (controller.IsAllow)
            {
                // The slot comes from the popup's choice, and the confirm panel is told this is an
                // overwrite.
                OpenSelectCofirm(controller.SlotNum, true);
            }
            else
            {
                viewModel.MaterialAccessory.Value = null;
            }
        }
        else
        {
            viewModel.MaterialAccessory.Value = null;
        }
    }

    /// <summary>
    /// 最終確認ダイアログでOKを押した場合の処理
    /// </summary>
    private void OnClickConfirmAllow()
    {
        // The request is not sent here; it is passed as the callback to run when the modal scene
        // closes.
        SceneManager.CloseModalScene(CompositionRequest);
    }

    /// <summary>
    /// 最終確認ダイアログでCancelを選んだ場合の処理
    /// </summary>
    private void OnClickConfirmDeny()
    {
        viewModel.MaterialAccessory.Value = null;
    }

    /// <summary>
    /// アクセサリ合成リクエスト
    /// </summary>
    private void CompositionRequest()
    {
        int writeSlotNum = slotNum;

        // When the base is full, the request sends slotNum + 1. For example, a popup choice of 0
        // is sent as slot 1, while a free-slot case such as 2 is sent unchanged. The cached
        // CompositionParam below still carries the unadjusted slotNum.
        if (upperController.Base.Accessory.slot_effects.Count == AccessoryThumbnailController.MaxSlot)
        {
            writeSlotNum = slotNum + 1;
        }

        var param = new Dictionary<string, object>
        {
            {"base_accessory_id", upperController.Base.Accessory.id},
            {"consume_accessory_id", upperController.Material.Accessory.id},
            {"slot", writeSlotNum},
        };
        // Everything in this handler runs only after a response arrives. Base and material are
        // read from the upper controller at that time.
        ApiRequest.Call<AccessoryCompositionResponse>(param, (response) =>
        {
            var res = new AccessoryCompositionResponse(response);
            // The local accessory list and coin are updated before the header is refreshed, so the
            // header shows the new coin value.
            UpdateUserAccessories(res.new_person_accessory);
            User.Instance.PersonInfo.coin = res.current_coin;
            SceneManager.UpdateHeader();

            //最終確認ダイアログを閉じるタイミングで合成リクエストをするので、リザルト演出はアクセサリリストで行う
            AccessoryCompositionSceneController.CompositionParam param2 = new AccessoryCompositionSceneController.CompositionParam(upperController.Base.Accessory, upperController.Material.Accessory, res.new_person_accessory, slotNum);
            // The parameter is stored under CompositionCacheKey, where the composition scene can
            // find it. Its shape matches what AccessoryCompositionCommand.BeginComposition takes.
            Jackpot.ApplicationCache.Instance.Set<AccessoryCompositionSceneController.CompositionParam>
                (AccessoryCompositionSceneController.CompositionCacheKey, param2);
            // The load and fade-in flags are raised last, after the cache entry exists.
            SceneManager.IsReadyLoad = true;
            SceneManager.IsReadyFadeIn = true;
        });
    }

    /// <summary>
    /// ローカルで保持しているアクセサリ情報を更新する
    /// </summary>
    /// <param name="newAccessory">合成後のアクセサリ情報</param>
    private void UpdateUserAccessories(PersonAccessory newAccessory)
    {
        // IndexOf and Remove compare against the same PersonAccessory objects held by the upper
        // controller. The base must be present in User.Instance.Accessories, because an index of
        // -1 cannot be assigned to. Remove drops only the first matching entry.
        List<PersonAccessory> accessories = User.Instance.Accessories;
        //baseのアクセサリを置き換える
        int baseIndex = accessories.IndexOf(upperController.Base.Accessory);
        accessories[baseIndex] = newAccessory;
        //materialのアクセサリを削除する
        accessories.Remove(upperController.Material.Accessory);
    }

    #endregion
}
