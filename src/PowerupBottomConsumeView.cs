/*
 * Runs the bottom popup where the player picks how many units of one focused item to use for
 * powering up a character. Initialize binds to the powerup view model. Item-list edits recompute
 * the exp and luck already chosen and the coin price, and the focus list decides when the popup
 * opens or closes. The slider runs from 0 to 1 across the item's whole stock, one step per unit.
 * UpdateCurrentAmount clamps the count to what is both owned and still useful, then pushes the
 * cell back to the shared command.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using System;
using System.Linq;
using UnityEngine;

public class PowerupBottomConsumeView : MonoBehaviour
{

    [SerializeField]
    private BottomViewPopup popuper;
    [SerializeField]
    private GameObject consumeViewContainer;
    [SerializeField]
    private GameObject mask;

    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel amountLabel;
    [SerializeField]
    private UILabel selectCountLabel;
    [SerializeField]
    private UILabel price;
    [SerializeField]
    private UILabel usableMessage;
    [SerializeField]
    private UILabel unusableMessage;
    [SerializeField]
    private UISlider slider;
    [SerializeField]
    private UISprite bar;
    [SerializeField]
    private ButtonAction positiveBtn;

    /// <summary>
    /// The character master id passed to GetEffectValue, since an item's effect can depend on the
    /// target character.
    /// </summary>
    private int targetCharaMasterId;
    private int maxAddExp;
    private int currentAddExp;
    private int maxAddLuck;
    private int currentAddLuck;
    private int beforeSelectCount;
    /// <summary>
    /// Upper bound for this cell's count, fixed in Open from how much exp or luck is still missing.
    /// </summary>
    private int consumeLimit;

    private ItemCell cell;

    private static readonly Color CoinNotEnoughColor = Color.red;
    private static readonly Color CoinDefaultColor = Color.white;

    private float UnitOnSlider
    {
        get { return 1f / cell.Item.amount; }
    }

    private int SelectCount
    {
        get { return cell.SelectedCount; }
        set
        {
            cell.SelectedCount = value;
            selectCountLabel.text = value.ToString();
        }
    }

    public bool IsOpen { get; private set; }

    public void Initialize(PowerupViewModel powerupVM, int targetCharaMasterId)
    {
        this.targetCharaMasterId = targetCharaMasterId;

        powerupVM.ItemCells.Bind(OnUpdatedItemCells);
        powerupVM.FocusableCellViews.Bind(OnChangedFocusItemCell);
        powerupVM.MaxAddExp.Bind(OnUpdatedMaxAddExp);
        powerupVM.MaxAddLuck.Bind(OnUpdatedMaxAddLuck);

        popuper.SetContent(consumeViewContainer, null, null);
        popuper.SetEvent(OnOpen, null);

        mask.SetActive(false);
    }

    public void OnOpen()
    {
        slider.ForceUpdate();
        bar.gameObject.SetActive(true);
    }

    public void UpdateCurrentAmount()
    {
        if (cell == null)
        {
            return;
        }

        // Example: with 10 owned, consumeLimit 3 and slider 0.52, the count rounds to 5 and is
        // clamped to 3. The slider is then snapped back to 0.3 and the stock label shows 7.
        int max = Mathf.Min(cell.Item.amount, consumeLimit);
        SelectCount = Mathf.RoundToInt(slider.value * cell.Item.amount);
        SelectCount = Mathf.Min(Mathf.Max(SelectCount, 0), max);
        slider.value = (float)SelectCount / cell.Item.amount;
        amountLabel.text = (cell.Item.amount - SelectCount).ToString();

        // The changed count goes back through the command, which owns the item cell list this view
        // listens to.
        PowerupSceneController.Instance.Command.UpdateItemCell(cell);
    }

    public void OnIncreaseBtn()
    {
        slider.value += UnitOnSlider;
    }

    public void OnDecreaseBtn()
    {
        slider.value -= UnitOnSlider;
    }

    public void OnPositiveBtn()
    {
        PowerupSceneController.Instance.Command.FocusAll();
    }

    /// <summary>
    /// Cancel restores the count captured when the popup opened, discarding the slider changes.
    /// </summary>
    public void OnNegativeBtn()
    {
        cell.SelectedCount = beforeSelectCount;
        PowerupSceneController.Instance.Command.UpdateItemCell(cell);
        PowerupSceneController.Instance.Command.FocusAll();
    }

    private void OnUpdatedItemCells(object sender, ListChangedEventArgs<ItemCell> e)
    {
        // Only edits and updates recompute totals; other list changes leave the cached sums as
        // they were.
        if (!e.KindIsAnyOf(ListChangedEventKind.Edit, ListChangedEventKind.Update))
        {
            return;
        }

        // Luck chosen so far is the sum over luck items of effect value times selected count. Exp
        // below is the same sum over powerup items.
        currentAddLuck = (sender as BindableList<ItemCell>)
            .Where(cell => cell.Master.effect_type == ItemEffectType.job_luck_up)
            .Select(cell => cell.Master.GetEffectValue(targetCharaMasterId) * cell.SelectedCount)
            .Sum();

        currentAddExp = (sender as BindableList<ItemCell>)
            .Where(cell => cell.Master.effect_type == ItemEffectType.powerup)
            .Select(cell => cell.Master.GetEffectValue(targetCharaMasterId) * cell.SelectedCount)
            .Sum();

        int necessaryCoin = PowerupUtil.CalcNecessaryCoin(sender as BindableList<ItemCell>);
        price.text = necessaryCoin.ToString();
        // The price turns red when it exceeds the player's coins.
        price.color = necessaryCoin > User.Instance.PersonInfo.coin ? CoinNotEnoughColor : CoinDefaultColor;
    }

    private void OnChangedFocusItemCell(object sender, ListChangedEventArgs<BaseItemCellView> e)
    {
        if(!e.KindIsAnyOf(ListChangedEventKind.Update))
        {
            return;
        }

        var items = sender as BindableList<BaseItemCellView>;

        // Exactly one enabled cell view means one item is focused, so the popup opens on it. Five
        // enabled views closes it; any other count leaves it unchanged.
        if (items.Count(view => view.IsEnable) == 1)
        {
            Open(items.FirstOrDefault(view => view.IsEnable).Cell);
        }
        else if (items.Count(view => view.IsEnable) == 5)
        {
            Close();
        }
    }

    private void OnUpdatedMaxAddExp(object sender, PropertyChangedEventArgs<int> e)
    {
        maxAddExp = e.NewValue;
    }

    private void OnUpdatedMaxAddLuck(object sender, PropertyChangedEventArgs<int> e)
    {
        maxAddLuck = e.NewValue;
    }

    private void Open(ItemCell cell)
    {
        this.cell = cell;

        beforeSelectCount = cell.SelectedCount;
        // The totals already include this cell's current count, so that count is added back to
        // give this cell's own cap. Example: missing 700 exp with effect 100 allows 7 more; with 2
        // already selected the cap is 9. The sum is done in long and clamped, because
        // CalcConsumeLimit can return int.MaxValue.
        consumeLimit = (int)Math.Min((long)CalcConsumeLimit() + cell.SelectedCount, int.MaxValue);

        // Using amount + 1 steps gives one stop per unit, including zero.
        slider.numberOfSteps = cell.Item.amount + 1;
        slider.value = UnitOnSlider * cell.SelectedCount;
        UpdateCurrentAmount();

        title.text = cell.Master.Name;
        // An item counts as unusable when no further unit would help and none is selected yet. The
        // confirm button is then disabled and the other message is shown.
        bool unusable = CalcConsumeLimit() == 0 && cell.SelectedCount == 0;
        usableMessage.gameObject.SetActive(!unusable);
        unusableMessage.gameObject.SetActive(unusable);
        positiveBtn.Enabled = !unusable;

        // The bar is hidden while the popup opens; OnOpen, the popup's open event, refreshes the
        // slider and shows it again.
        bar.gameObject.SetActive(false);
        mask.gameObject.SetActive(true);
        popuper.Open();
        IsOpen = true;
    }

    private void Close()
    {
        mask.gameObject.SetActive(false);
        popuper.Close();
        IsOpen = false;
    }

    private int CalcConsumeLimit()
    {
        if (cell.Master.effect_type == ItemEffectType.powerup && cell.Master.GetEffectValue(targetCharaMasterId) > 0)
        {
            // The lack is floored at 0 once the chosen exp reaches the maximum. Rounding up lets
            // the last unit overshoot: 250 missing at 100 per unit allows 3.
            int currentLackExp = Mathf.Max(maxAddExp - currentAddExp, 0);
            return Mathf.CeilToInt((float)currentLackExp / cell.Master.GetEffectValue(targetCharaMasterId));
        }
        else if (cell.Master.effect_type == ItemEffectType.job_luck_up && cell.Master.GetEffectValue(targetCharaMasterId) > 0)
        {
            int currentLackLuck = Mathf.Max(maxAddLuck - currentAddLuck, 0);
            return Mathf.CeilToInt((float)currentLackLuck / cell.Master.GetEffectValue(targetCharaMasterId));
        }
        else
        {
            // Other effect types, or a zero or negative effect, set no usefulness cap, so only the
            // owned amount limits the count.
            return int.MaxValue;
        }
    }
}
