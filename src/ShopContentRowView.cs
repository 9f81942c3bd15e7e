/*
 * Builds one row of a shop list for a single item, showing its thumbnail, title, unit cost and
 * currency icon, plus a countdown for items with an end time. Spawn loads the row prefab,
 * Initialize fills it from a ShopContentInfo and ShopType, and OnBuy opens the purchase popup for
 * the same content and currency.
 */
using UnityEngine;
using System.Collections;
using Peldaria;
using MiniJSON;
using System;
using System.Collections.Generic;
using Jackpot;
using Jalvezo.Common;
using Jalvezo.Utils;

public class ShopContentRowView : MonoBehaviour
{
		private const string PrefabPath = "Default/Prefabs/UI/Shop/ShopContentRow";

		[SerializeField]
		private UIWidget thumbContainer;
		[SerializeField]
		private UILabel title;
		[SerializeField]
		private UILabel price;
		[SerializeField]
		private UILabel period;
		[SerializeField]
		private ButtonAction buyBtn;
		[SerializeField]
		private UISprite coinIcon;
		[SerializeField]
		private UISprite medalIcon;

		private GameObject thumbnail;	//アイテム画像
		private ShopContentInfo shopContent;
		private ShopType purchaseType;

		public static ShopContentRowView Spawn () {
				return Unity.LoadPrefab (PrefabPath).GetComponent<ShopContentRowView> ();
		}

		public void Initialize(ShopContentInfo shopContent, ShopType purchaseType) {
				this.shopContent = shopContent;
				this.purchaseType = purchaseType;

				InitThumbnail(shopContent);

				title.text = shopContent.content.Master.Title;
				price.text = shopContent.cost.ToString ();

				SetIcon(purchaseType);

				// An end time equal to DateUtil.UnlimitedUnixTime means no countdown and a blank
				// period label.
				if (shopContent.release_end != DateUtil.UnlimitedUnixTime) {
						StartCoroutine (StartPeriodRoutine (shopContent.release_end));
				} else {
						period.text = string.Empty;
				}
		}

		public void OnBuy () {
				// The open callback calls OnOpen on the popup, and Initialize is then called on
				// the object that Open returns.
				GameObject viewObj = CustomStackPopupManager.Instance.Open (ShopPurchaseView.PrefabPath, (GameObject go) => {
						var shopPurchaseView = go.GetComponent<ShopPurchaseView> ();
						shopPurchaseView.OnOpen ();
				}, null, null);

				var viewController = viewObj.GetComponent<ShopPurchaseView> ();
				viewController.Initialize (shopContent, purchaseType);
		}

		private void InitThumbnail(ShopContentInfo shopContent) { 
				// Destroys the thumbnail from any earlier Initialize so that re-filling the row
				// does not stack images.
				UnityEngine.Object.Destroy (this.thumbnail);
				thumbnail = Unity.LoadThumbnail (shopContent.content, ItemThumbnailBase.ThumbnailType.Middle, this.thumbContainer.gameObject,
					this.thumbContainer.depth, true);
				// Puts the thumbnail on the row's layer and disables its button, so tapping the
				// image does nothing.
				Unity.SetLayer (thumbnail.transform, gameObject.layer);
				thumbnail.GetComponent<ButtonAction>().Enabled = false;
		}

		private void SetIcon(ShopType purchaseType) {
				medalIcon.gameObject.SetActive(purchaseType == ShopType.medal);
				coinIcon.gameObject.SetActive(purchaseType == ShopType.coin);
		}

		private IEnumerator StartPeriodRoutine(long periodTime) {
				var periodPreffix = Localizer.Translate (DictionaryKeys.Shop.Rest);
				// Rechecks the end time against DateUtil.Now once per second, then shows the
				// time-over text and ends.
				while(periodTime > DateUtil.Now) {
						period.text = periodPreffix + " " + DateUtil.ToRemainingTimeFormat(periodTime);
						yield return new WaitForSeconds(1.0f);
				}
				period.text = Localizer.Translate (DictionaryKeys.Shop.TimeOver);
		}
}
