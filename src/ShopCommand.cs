/*
 * Runs the shop's data flow for two view models, one for coin items and one for medal items.
 * RequestShopContent uses a cached content list or fetches one for every shop id in the master
 * data. Arrange then splits that list by cost type into the two view models and sets each one's
 * funds. After a successful purchase the item count and funds are updated locally and a
 * confirmation popup opens.
 */
using System.Collections.Generic;
using System.Linq;

using MiniJSON;

using Peldaria;

using Jalvezo.Common;

using SoundEvents = Jalvezo.Common.SoundEvents;

using UnityEngine;

/// <summary>
/// ショップ画面制御
/// </summary>
public class ShopCommand
{
	/// <summary>
	/// コインショップVM
	/// </summary>
	private ShopViewModel coinShopVM;

	/// <summary>
	/// メダルショップVM
	/// </summary>
	private ShopViewModel medalShopVM;

	/// <summary>
	/// Initializes a new instance of the ShopCommand class.
	/// </summary>
	/// <param name="coinShopVM">コインショップVM</param>
	/// <param name="medalShopVM">メダルショップVM</param>
	public ShopCommand(ShopViewModel coinShopVM, ShopViewModel medalShopVM)
	{
		this.coinShopVM  = coinShopVM;
		this.medalShopVM = medalShopVM;
	}

	/// <summary>
	/// リクエストして整理まで
	/// </summary>
	public void RequestShopContent()
	{
		// Asks the server for every shop listed in the master data, sending the ids as a JSON
		// array string.
		var masters = new MasterConnection<ShopMaster>().GetAll();
		var ids     = from master in masters select master.id;

		var requestDic = new Dictionary<string, object>
		{
			{ "shop_ids", Json.Serialize(new List<int>(ids)) }
		};

		// A cached response is used directly and no request is sent; the request dictionary is
		// needed only when there is no cache.
		var shopResponse = ApiResponseHelper.GetResponseInstance<ShopContentListResponse>(false);
		if (shopResponse != null)
		{
			Arrange(shopResponse);
		}
		else
		{
			ApiRequest.Call<ShopContentListResponse>(requestDic, response =>
			{
				Arrange(new ShopContentListResponse(response));
			}, isBackend: true);
		}
	}

	/// <summary>
	/// 購入リクエスト通信
	/// </summary>
	/// <param name="shopContent">購入対象</param>
	/// <param name="amount">取得数量</param>
	/// <param name="onClosePurchasePopup">購入ポップアップを閉じるイベント</param>
	public void RequestBuy(ShopContentInfo shopContent, int amount, System.Action onClosePurchasePopup)
	{
		var requestDic = new Dictionary<string, object>
		{
			{ "shop_content_id", shopContent.id },
			{ "amount", amount }
		};

		ApiRequest.Call<ShopBuyResponse>(requestDic, response =>
		{
			// Local inventory and funds change only after the server replies with success.
			Purchase(shopContent, amount);

			// The item name comes from casting the content's master data to ItemMaster.
			var item = shopContent.content.Master as ItemMaster;
			string message = Localizer.Translate(DictionaryKeys.Shop.FinishBuy, item.Name, amount);

			var openSEHandler = new System.Action<GameObject>(_ =>
			{
				SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayGetS);
			});

			// Closing through either handler pops two popups, this message and the purchase popup
			// beneath it, and then runs the caller's close callback.
			CustomStackPopupManager.Instance.OpenCommonPopup(openSEHandler, null, () =>
			{
				CustomStackPopupManager.Instance.Close();
				CustomStackPopupManager.Instance.Close();
				onClosePurchasePopup();
			}).Initialize(message,
			new PopupButton(Localizer.Translate(DictionaryKeys.Common.Ok), () =>
			{
				CustomStackPopupManager.Instance.Close();
				CustomStackPopupManager.Instance.Close();
				onClosePurchasePopup();
			}));
		}, isBackend: true);
	}

	/// <summary>
	/// 購入メソッド
	/// </summary>
	/// <param name="shopContent">購入対象</param>
	/// <param name="amount">取得数量</param>
	private void Purchase(ShopContentInfo shopContent, int amount)
	{
		var purchasedItem = new PersonItem(shopContent.content.ContentId, amount, DateUtil.Now);
		// Adds to an existing stack with the same item id; otherwise the new item is appended.
		var have = User.Instance.Items.Find(item => item.item_m_id == purchasedItem.item_m_id);
		if (have != null)
		{
			have.amount += amount;
		}
		else
		{
			User.Instance.Items.Add(purchasedItem);
		}

		// Deducts cost times amount, for example a cost of 50 for 3 items takes 150. Any other
		// cost type changes no funds.
		switch (shopContent.cost_type)
		{
			case ShopType.medal:
				User.Instance.PersonInfo.medal -= shopContent.cost * amount;
				medalShopVM.PersonFunds.Value =  User.Instance.PersonInfo.medal;
				break;
			case ShopType.coin:
				User.Instance.PersonInfo.coin -= shopContent.cost * amount;
				coinShopVM.PersonFunds.Value = User.Instance.PersonInfo.coin;
				break;
		}
	}

	/// <summary>
	/// バインディングしている変数にResone変数をセットする
	/// </summary>
	/// <param name="contentList">ショップに並べるアイテムのリスト</param>
	private void Arrange(ShopContentListResponse contentList)
	{
		// Orders each list by display_order, highest first.
		var medalContents = from content
		                    in contentList.shop_contents
		                    where content.cost_type == ShopType.medal
		                    orderby content.display_order descending select content;
		this.medalShopVM.Contents.Edit(medalContents);

		var coinContents = from content
		                   in contentList.shop_contents
		                   where content.cost_type == ShopType.coin
		                   orderby content.display_order descending select content;
		this.coinShopVM.Contents.Edit(coinContents);

		// Refreshes both fund displays from the user's current coin and medal totals.
		this.medalShopVM.PersonFunds.Value = User.Instance.PersonInfo.medal;
		this.coinShopVM.PersonFunds.Value  = User.Instance.PersonInfo.coin;
	}
}
