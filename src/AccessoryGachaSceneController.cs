/*
 * SceneLoadEvent stores the gacha list handed over by the select scene in ApplicationCache.
 * OnAwake takes the list out once, picks the first accessory gacha from it and fills the title and
 * price labels. Either draw button first asks for confirmation. On yes, Play sends the draw
 * request; its response callback subtracts the price from the local coin count, adds the drawn
 * accessories to the user and opens the single or multiple effect modal with them.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvezo.Common;
using Peldaria;
using UnityEngine;

/// <summary>
/// The accessory gacha scene: opened by the gacha select scene with the gacha list, it shows the
/// accessory gacha and draws one accessory or a set, then opens the accessory gacha effect scene
/// (AccessoryGachaEffectSceneController) with the drawn accessories.
/// </summary>
public class AccessoryGachaSceneController : BaseSceneController
{
    private static readonly string CacheKey = typeof(AccessoryGachaSceneController).ToString();

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel priceLabel;

    [SerializeField]
    private UILabel bulkPriceLabel;

    private GachaMaster gacha;

    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        // The gacha list is read once by OnAwake.
        Jackpot.ApplicationCache.Instance.Set(CacheKey, args as GachaSelectSceneController.GachaTopInfoParam);
        SceneManager.IsReadyLoad = true;
    }

    public void OnClickSingleGacha()
    {
        Confirm(Localizer.Translate(DictionaryKeys.Gacha.ConfirmCreate), false);
    }

    public void OnClickMultipleGacha()
    {
        Confirm(Localizer.Translate(DictionaryKeys.Gacha.ConfirmGachaMultiple), true);
    }

    protected override void OnAwake()
    {
        IsShowHeader = true;
        IsShowFooter = true;
        var param = Jackpot.ApplicationCache.Instance.Get<GachaSelectSceneController.GachaTopInfoParam>(CacheKey);
        // Removing the entry makes the handoff one-shot, so a later load cannot pick up this list
        // again.
        Jackpot.ApplicationCache.Instance.Remove(CacheKey);
        // First throws when the list holds no gacha of accessory type.
        gacha = param.GachaList.First(g => g.master.gacha_type == GachaType.accessory).master;
        titleLabel.text = gacha.Title;
        priceLabel.text = gacha.price.ToString();
        bulkPriceLabel.text = gacha.bulk_price.ToString();
        SceneManager.IsReadyFadeIn = true;
    }

    private void Confirm(string message, bool isBulk)
    {
        CommonPopup.Instance.Open(message,
            DictionaryKeys.Common.No, () => CommonPopup.Instance.Close(),
            DictionaryKeys.Common.Yes, () =>
            {
                CommonPopup.Instance.Close();
                Play(isBulk);
            });
    }

    private void Play(bool isBulk)
    {
        var param = new Dictionary<string, object> { { "gacha_id", gacha.id }, { "is_bulk", isBulk } };
        ApiRequest.Call<GachaPlayAccessoryResponse>(param, response =>
        {
            var res = new GachaPlayAccessoryResponse(response);
            // The coins are reduced on the client from the master prices, not read from the
            // response. For example, 1000 coins and a single price of 300 leave 700 in the header.
            User.Instance.PersonInfo.coin -= isBulk ? gacha.bulk_price : gacha.price;
            User.Instance.Accessories.AddRange(res.accessories);
            SceneManager.UpdateHeader();
            SceneManager.OpenModalScene(isBulk ? SceneName.AccessoryGachaMultipleEffect : SceneName.AccessoryGachaSingleEffect,
                AccessoryGachaEffectSceneController.CreateParam(res.accessories, res.new_accessory_ids));
        });
    }
}
