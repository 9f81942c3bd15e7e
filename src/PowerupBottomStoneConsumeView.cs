/*
 * Runs the bottom popup where the player picks a target level for a job and pays for it in stones.
 * The slider spans the levels from the current level up to the rarity's maximum level. Open clears
 * any item selections and focus before showing the popup. Each slider update recomputes the exp
 * and stone cost, puts the exp into a single stone cell through the command and refreshes the
 * price. Confirming opens the scene's confirm popup with Close as its callback. Close removes the
 * stone cells and restores focus.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using System;
using System.Linq;
using UnityEngine;

public class PowerupBottomStoneConsumeView : MonoBehaviour
{
    [SerializeField]
    private BottomViewPopup popuper;
    [SerializeField]
    private GameObject consumeViewContainer;
    [SerializeField]
    private GameObject mask;

    [SerializeField]
    private UILabel amountLabel;
    [SerializeField]
    private UILabel selectCountLabel;
    [SerializeField]
    private UILabel price;
    [SerializeField]
    private UISlider slider;
    [SerializeField]
    private UISprite bar;

    private Job targetJob;
    private int currentPrice;
    private float beforeSliderValue;

    private static readonly Color CoinNotEnoughColor = Color.red;
    private static readonly Color CoinDefaultColor = Color.white;

    private float UnitOnSlider
    {
        get { return 1f / LvOfUntilMaxLv; }
    }

    private int LvOfUntilMaxLv
    {
        get { return targetJob.master.rarity_master.max_level - targetJob.level; }
    }

    private int AfterLv
    {
        // Example: level 10 with max level 50 gives 40 steps, so slider 0.5 targets level 30.
        get { return Mathf.RoundToInt(slider.value * LvOfUntilMaxLv) + targetJob.level; }
    }

    public bool IsOpen { get; private set; }

    public void Initialize()
    {
        popuper.SetContent(consumeViewContainer, null, null);
        popuper.SetEvent(OnOpen, null);

        mask.SetActive(false);
    }

    public void Open(Job job)
    {
        targetJob = job;
        currentPrice = 0;
        beforeSliderValue = 0;

        PowerupSceneController.Instance.Command.ClearCellsSelectCount();
        PowerupSceneController.Instance.Command.RemoveFocus();

        slider.value = 0;
        // One slider stop per level, including the current level at 0.
        slider.numberOfSteps = LvOfUntilMaxLv + 1;
        UpdateCurrentAmount();

        bar.gameObject.SetActive(false);
        mask.gameObject.SetActive(true);
        popuper.Open();
        IsOpen = true;
    }

    public void OnOpen()
    {
        slider.ForceUpdate();
        bar.gameObject.SetActive(true);
    }

    public void UpdateCurrentAmount()
    {
        if (targetJob == null)
        {
            return;
        }

        // The slider never rests below one step, so at least one level up is always selected.
        slider.value = Mathf.Max(slider.value, UnitOnSlider);

        amountLabel.text = targetJob.level.ToString();
        selectCountLabel.text = AfterLv.ToString();

        // 消費獲得経験値の算出処理
        Jackpot.Tuple<int, int> expAndPrice = CalcExpAndPrice(AfterLv);
        // AddUniqueStoneCell receives the total exp, keeping one stone entry that reflects the
        // current target.
        PowerupSceneController.Instance.Command.AddUniqueStoneCell(expAndPrice.Item1);
        UpdatePrice(expAndPrice.Item2);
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
        int consumeStone = CalcExpAndPrice(AfterLv).Item2;
        int addLv = AfterLv - targetJob.level;
        // Close is passed as the callback so the popup can be closed from the confirmation flow.
        PowerupSceneController.Instance.OpenStoneConfirmPopup(targetJob, addLv, consumeStone, Close);
    }

    public void OnNegativeBtn()
    {
        Close();
    }

    private void UpdatePrice(int consumeStone)
    {
        price.text = consumeStone.ToString();
        // The price turns red when it exceeds the player's stones.
        price.color = consumeStone > User.Instance.PersonInfo.stone ? CoinNotEnoughColor : CoinDefaultColor;
    }

    private void Close()
    {
        PowerupSceneController.Instance.Command.RemoveStoneCellAll();
        PowerupSceneController.Instance.Command.FocusAll();
        mask.gameObject.SetActive(false);
        popuper.Close();
        IsOpen = false;
    }

    private Jackpot.Tuple<int, int> CalcExpAndPrice(int targetLv)
    {
        // The first level's cost counts only the exp still missing from the current exp to the
        // next level's total, so partial progress is credited.
        int calcLv = targetJob.level + 1;
        int exp = JobUtil.CalcTotalExp(targetJob, calcLv) - targetJob.exp;
        int stone = PowerupUtil.CalcNecessaryStone(exp);

        // Each further level adds its own exp gap, and stones are worked out per level and then
        // summed. When targetLv is the current level + 1, the loop does not run.
        for (int i = calcLv + 1; i <= targetLv; i++)
        {
            int lvUpExp = JobUtil.CalcTotalExp(targetJob, i) - JobUtil.CalcTotalExp(targetJob, i - 1);
            exp += lvUpExp;
            stone += PowerupUtil.CalcNecessaryStone(lvUpExp);
        }

        return new Jackpot.Tuple<int, int>(exp, stone);
    }
}
