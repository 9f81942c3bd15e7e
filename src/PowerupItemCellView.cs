/*
 * One material cell in the power-up grid: it shows the item thumbnail and the selected count with
 * a check mark, and passes taps on to the command while the cell is pressable.
 */
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

/// <summary>
/// 合成素材の個々のセル
/// </summary>
public class PowerupItemCellView : BaseItemCellView
{
    /// <summary>
    /// Prefab loaded by Spawn; it must carry a PowerupItemCellView component.
    /// </summary>
    const string PrefabPath = "Default/Prefabs/UI/Powerup/PowerupItemCell";

    // 選択数の表示フォーマット
    const string SalingLabelFormat = "×{0}";

    [SerializeField]
    UISprite selectCountBg;

    public static PowerupItemCellView Spawn()
    {
        return Unity.LoadPrefab(PrefabPath).GetComponent<PowerupItemCellView>();
    }

    public override void Initialize(ItemCell cell)
    {
        this.Cell = cell;
        this.thumbView.SetData(cell.Item);
        UpdateCountView();
        // Starts pressable; SetFocusableViews and the focus calls change this afterwards.
        IsEnable = true;

        //チュートリアル特別処理
        if (User.Instance.QuestStageBorders.Exists(b => b.ItemId == cell.Item.item_m_id))
        {
            // Items that appear in a quest stage border get the tutorial's material target marker.
            TutorialHoleMarker.Marking(gameObject, TutorialMarkerKey.PowerupMaterialTarget);
        }
    }

    public override void UpdateCountView()
    {
        // A count of zero hides the count label, the check and the background; any other count
        // shows as ×N, for example ×3.
        if (Cell.SelectedCount != 0)
        {
            salingCount.text = string.Format(SalingLabelFormat, Cell.SelectedCount);
            check.gameObject.SetActive(true);
            selectCountBg.gameObject.SetActive(true);
        }
        else
        {
            salingCount.text = string.Empty;
            check.gameObject.SetActive(false);
            selectCountBg.gameObject.SetActive(false);
        }
    }

    // イベント
    /// <summary>
    /// セルを押したとき
    /// </summary>
    public void OnTouchup()
    {
        if (IsEnable)
        {
            // FocusTo leaves only this item's cells pressable among the visible ones.
            PowerupSceneController.Instance.Command.FocusTo(Cell);
        }
    }
}
