/*
 * Sale popup that uses a slider to choose how many of one item to sell. Initialize places the
 * slider at the cell's current count and shows the owned amount; OnOpen forces a slider update and
 * reveals the bar. UpdateCurrentAmount turns the slider position into a count, which updates the
 * sale label and price. The buy button passes that count to the caller.
 */
using System;
using System.Linq;
using Peldaria;
using UnityEngine;

public class ItemBoxSaleView : MonoBehaviour {

    public const string PrefabPath = "Default/Prefabs/UI/ItemBox/ItemBoxSaleView";

    /// <summary>
    /// アイテム詳細
    /// </summary>
    [SerializeField]
    private ItemDetailController detailView;

    /// <summary>
    /// 所持数ラベル
    /// </summary>
    [SerializeField]
    private UILabel amountLabel;

    /// <summary>
    /// 販売数ラベル
    /// </summary>
    [SerializeField]
    private UILabel saleCountLabel;

    /// <summary>
    /// 現在の売値
    /// </summary>
    [SerializeField]
    private UILabel price;

    /// <summary>
    /// 数値指定用スライダー
    /// </summary>
    [SerializeField]
    private UISlider slider;

    /// <summary>
    /// 販売可能/不可能数のバー
    /// </summary>
    [SerializeField]
    private UISprite bar;

    private int selectCount;
    private int SelectCount {
        get {
            return this.selectCount;
        }
        set {
            selectCount = value;
            saleCountLabel.text = value.ToString();
            price.text = (item.MasterData.sell_price * selectCount).ToString();
        }
    }

    private const int MaxRarity = 6;

    private const int DefaultAmount = 1;

    private float saleLimit;

    private PersonItem item;
    private Action<int> positiveBtnEvent;
    private Action negativeBtnEvent;

    private float UnitOnSlider {
        // One count step on the 0 to 1 slider; with 4 owned, each step is 0.25.
        get { return 1f / saleLimit; }
    }

    public void Initialize(ItemCell cell, Action<int> positiveBtnEvent, Action negativeBtnEvent) {
        this.positiveBtnEvent = positiveBtnEvent;
        this.negativeBtnEvent = negativeBtnEvent;

        item = cell.Item;
        saleLimit = item.amount;

        this.slider.value = UnitOnSlider * cell.SelectedCount;
        // Using the owned amount plus one as the step count lets the slider land on every count
        // from 0 up to the amount.
        this.slider.numberOfSteps = item.amount + 1;

        detailView.Init(item);

        this.amountLabel.text = item.amount.ToString();
        this.bar.gameObject.SetActive(false);
    }

    public void OnOpen() {
        this.slider.ForceUpdate();
        this.bar.gameObject.SetActive(true);
    }

    public void UpdateCurrentAmount() {
        this.slider.value = Mathf.Min(Mathf.Max(this.slider.value, 0), saleLimit);
        // For example, 4 owned and a slider value of 0.5 rounds to 2, so the amount label shows 2
        // remaining and the price is sell_price times 2.
        SelectCount = Mathf.RoundToInt(this.slider.value * saleLimit);
        this.amountLabel.text = (item.amount - SelectCount).ToString();
    }

    #region event_button

    public void OnIncreaseBtn() {
        this.slider.value += UnitOnSlider;
    }

    public void OnDecreaseBtn() {
        this.slider.value -= UnitOnSlider;
    }

    public void OnBuyBtn() {
        positiveBtnEvent(selectCount);
    }

    public void OnCancelBtn() {
        negativeBtnEvent();
    }

    #endregion event_button
}
