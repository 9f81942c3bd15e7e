/*
 * Shows a toast after a sale: Initialize writes the price and a message chosen by SelledType into
 * two serialized NGUI labels, then plays a common sound. The prefab is found at PrefabPath.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

/// <summary>
/// 売却したことを通知するトーストのView
/// </summary>
public class SelledToastView : MonoBehaviour
{
    public enum SelledType
    {
        NONE = -1,
        ACCESSORY,
        ITEM,
    }

    public const string PrefabPath = "Default/Prefabs/UI/Common/SelledToast";

    [SerializeField]
    private UILabel sellPrice;

    [SerializeField]
    private UILabel sellMassage;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="sellPrice">売却金額</param>
    /// <param name="sellCount">売却数</param>
    /// <param name="type">売却したタイプ</param>
    public void Initialize(int sellPrice, int sellCount, SelledType type)
    {

        // For NONE or any value outside the switch, the message stays empty, but the price label
        // and the sound are still set.
        var massage = string.Empty;
        switch (type)
        {
            case SelledType.ACCESSORY:
                // 装備アイテムを売却
                massage = Localizer.Translate(DictionaryKeys.Accessory.FinishSellAccessory, sellCount);
                break;
            case SelledType.ITEM:
                // 道具アイテムを売却
                massage = string.Format("アイテムを{0}個売却しました", sellCount);
                break;
            default:
                break;
        }
        // The this. prefix is needed because the int parameter hides the label field of the same
        // name.
        this.sellPrice.text = sellPrice.ToString();
        sellMassage.text = massage;

        // The sound is posted on every Initialize call, whatever the type.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlayGetS);
    }
}
