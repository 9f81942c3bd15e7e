/*
 * Bottom popup that confirms a level-up paid for with stones. Open stores the level gain, the cost
 * and a close callback, and shows the target level as job.level + gainLv. The positive button
 * sends RequestExecPowerupByStone through the scene controller's Command. Both buttons then close
 * through Close, which runs the callback, hides the mask and clears IsOpen.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using System;
using UnityEngine;

public class PowerupStoneConfirmView : MonoBehaviour
{
    // 表示領域
    [SerializeField]
    private BottomViewPopup popuper;
    [SerializeField]
    private GameObject confirmViewContainer;
    [SerializeField]
    private GameObject mask;

    // 情報
    [SerializeField]
    private UILabel confirmMessage;
    [SerializeField]
    private UILabel stoneAmountLabel;

    private int gainLv;
    private int consumeStone;
    private Action onClose;

    public bool IsOpen { get; private set; }

    public void Initialize(PowerupViewModel powerupVM)
    {
        popuper.SetContent(confirmViewContainer, null, null);
        mask.SetActive(false);

        // The held-stone label follows the view model's PersonStone value.
        powerupVM.PersonStone.Bind(this.OnChangedPersonStone);
    }
    
    public void Open(Job job, int gainLv, int consumeStoneCount, Action onClose)
    {
        this.gainLv = gainLv;
        this.consumeStone = consumeStoneCount;
        this.onClose = onClose;
        this.confirmMessage.text = Localizer.Translate(DictionaryKeys.PowerUp.ConfirmLevelupUseStone, consumeStoneCount, (job.level + gainLv));
        mask.SetActive(true);
        this.popuper.Open();
        this.IsOpen = true;
    }

    public void PositiveBtn()
    {
        PowerupSceneController.Instance.Command.RequestExecPowerupByStone(this.gainLv, this.consumeStone);
        this.Close();
    }

    public void NegativeBtn()
    {
        this.Close();
    }

    /// <summary>
    /// onClose must have been set by Open before this runs.
    /// </summary>
    private void Close()
    {
        this.onClose();
        this.mask.SetActive(false);
        this.popuper.Close();
        this.IsOpen = false;
    }

    private void OnChangedPersonStone(object sender, PropertyChangedEventArgs<int> e)
    {
        var bindableValue = sender as BindableObject<int>;
        var personStone = bindableValue.Value;
        this.stoneAmountLabel.text = Localizer.Translate(DictionaryKeys.PowerUp.NumHaveStone, personStone);
    }
}
