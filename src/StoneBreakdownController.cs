using System.Collections.Generic;
using System.Linq;
using Jalvezo.Common;
using Peldaria;
using UnityEngine;

/// <summary>
/// The breakdown of the stones had, asked of the server: the free stones, and the purchased ones
/// left of each product bought (or a line saying none are left).
/// </summary>
public class StoneBreakdownController : MonoBehaviour
{
    [SerializeField]
    private UILabel freeLabel;

    [SerializeField]
    private UILabel purchasedLabel;

    public void Initialize()
    {
        freeLabel.text = string.Empty;
        purchasedLabel.text = string.Empty;
        ApiRequest.Call<ShopStoneDetailResponse>(null, response =>
        {
            var detail = new ShopStoneDetailResponse(response);
            freeLabel.text = detail.free_stone.ToString();
            var left = (detail.details ?? new List<StoneDetail>()).Where(d => d.stone > 0).ToList();
            purchasedLabel.text = left.Count == 0
                ? Localizer.Translate(DictionaryKeys.StoneBreakdown.NoResidue)
                : string.Join("\n", left.Select(d => d.product.name + " " + Localizer.Translate(DictionaryKeys.StoneBreakdown.Residue, d.stone)).ToArray());
        });
    }

    public void OnClickClose()
    {
        CustomStackPopupManager.Instance.Close();
    }
}
