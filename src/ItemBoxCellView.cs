/*
 * Grid cell for one item in the item box. Initialize binds an ItemCell and draws its thumbnail and
 * count state. Tapping opens the sale popup; confirming writes the chosen count back through
 * ItemBoxCommand, whose update event makes the grid call UpdateCountView again.
 */
using UnityEngine;
using Peldaria;
using Jackpot;

public class ItemBoxCellView : BaseItemCellView {

    private const string PrefabPath = "Default/Prefabs/UI/ItemBox/ItemBoxGridCell";

    private const string SalingLabelFormat = "×{0}";

    #region spawn
    public static ItemBoxCellView Spawn()
    {
        return Jalvezo.Utils.Unity.LoadPrefab(PrefabPath).GetComponent<ItemBoxCellView>();
    }
    #endregion spawn

    #region init_button
    public override void Initialize(ItemCell cell)
    {
        this.Cell = cell;
        this.thumbView.SetData(cell.Item);

        UpdateCountView();
    }
    #endregion

    #region event_button
    public void OnTouchup()
    {
        CustomPopup.Open(
            ItemBoxSaleView.PrefabPath,
            go => go.GetComponent<ItemBoxSaleView>().Initialize(this.Cell, OnPopupPositveBtn, CustomPopup.Close),
            go => go.GetComponent<ItemBoxSaleView>().OnOpen()
        );
    }

    private void OnPopupPositveBtn(int selectedCount)
    {
        // The count is set on this cell before UpdateCells because the command copies
        // SelectedCount from this cell to every cell with the same master id.
        Cell.SelectedCount = selectedCount;
        ItemBoxSceneController.Instance.Command.UpdateCells(Cell);
        CustomPopup.Close();
    }
    #endregion event_button

    public override void UpdateCountView()
    {
        if(Cell.SelectedCount != 0)
        {
            IsEnable = false;
            thumbView.SetColor(ItemThumbnailBase.ColorType.Grayout);
            // Any nonzero count disables and grays the cell; for example, 3 selected shows "×3"
            // with the check mark.
            salingCount.text = string.Format(SalingLabelFormat, Cell.SelectedCount);

            check.gameObject.SetActive(true);
        }
        else
        {
            // A cleared selection shows the cell in its normal color again.
            IsEnable = true;
            thumbView.SetColor(ItemThumbnailBase.ColorType.Normal);
            salingCount.text = string.Empty;
            check.gameObject.SetActive(false);
        }
    }
}
