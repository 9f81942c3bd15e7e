/*
 * Fills one history row: the date, an amount with a sign and color set by the entry type, and a
 * localized free or paid label.
 */
using UnityEngine;
using Jalvezo.Utils;
using System;
using DateTime = System.DateTime;

using Jalvezo.Common;
using Peldaria;

public class PurchaseHistoryListItemController : MonoBehaviour
{
	[SerializeField] private UILabel dateLabel;
	[SerializeField] private UILabel amountLabel;
	[SerializeField] private UILabel stoneTypeLabel;

	/// <summary>
	/// リストアイテムの初期化を行います
	/// </summary>
	/// <param name="history">表示する履歴.</param>
	public void Initialize(StoneHistory history)
	{
		// 日付(yyyy/MM/dd)
		dateLabel.text = DateUtil.ToStringWithPzFormat(history.created_at);
            
		// 無償石の履歴なら無償石数、それ以外は有償石数を表示
		if(history.free_stone > 0)
		{
			// Any free stones make this a free row; otherwise the amount is apple plus google, for
			// example 0 + 120 shows 120. Mixed entries are split by PurchaseHistoryCommand, so
			// each row has only one kind.
			amountLabel.text = history.free_stone.ToString();
		}
		else
		{
			amountLabel.text = (history.apple_stone + history.google_stone).ToString();
		}
            
		// A gain row gets "+" and cyan, and every other type gets "-" and red, for example "+120"
		// or "-120".
		if(history.type == StoneHistoryType.gain)
		{
			amountLabel.text = "+" + amountLabel.text;              
			amountLabel.color = Color.cyan;
		}
		else
		{
			amountLabel.text = "-" + amountLabel.text;
			amountLabel.color = Color.red;
		}

		// "無償"or"有償"ラベル
		var typeKey = (history.free_stone > 0) ? DictionaryKeys.PurchaseHistory.StoneTypeFree : DictionaryKeys.PurchaseHistory.StoneTypePurchased;
		// Uses the same free_stone > 0 test as the amount, so the label and the number always
		// describe the same stone kind.
		stoneTypeLabel.text = Localizer.Translate(typeKey);
    }
}
