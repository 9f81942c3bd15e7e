/*
 * Drives the popup where the player chooses how many units of one shop item to buy. Initialize
 * fills the labels and icons from the item and the coin or medal balance, and it derives the
 * purchase limit. OnOpen shows the balance and resets the slider. UpdateCurrentAmount turns the
 * slider position into a quantity. OnBuyBtn confirms the purchase before the buy request goes
 * through the scene's ShopCommand.
 */
using UnityEngine;
using Jalvezo.Common;
using Jalvezo.Utils;
using Peldaria;

public class ShopPurchaseView : MonoBehaviour {
		public const string PrefabPath = "Default/Prefabs/UI/Shop/ShopPurchaseView";
		private const int MaxRarity = 6;
		private const int DefaultAmount = 1;

		[SerializeField]
		private UISprite personCoinContainer;
		[SerializeField]
		private UILabel personFunds;
		[SerializeField]
		private RarityViewController rarityView;
		[SerializeField]
		private UIWidget thumbContainer;
		[SerializeField]
		private UILabel title;
		[SerializeField]
		private UILabel description;
		[SerializeField]
		private UILabel currentAmountLabel;
		[SerializeField]
		private UILabel price;
		[SerializeField]
		private UISlider slider;
		[SerializeField]
		private UISprite sliderIcon;
		[SerializeField]
		private UISprite priceCoinIcon;
		[SerializeField]
		private UISprite priceMedalIcon;
		[SerializeField]
		private UISprite personCoinIcon;
		[SerializeField]
		private UISprite personMedalIcon;
		[SerializeField]
		private ButtonAction positiveBtn;

		/// <summary>
		/// 現在の選択中の購入する数
		/// </summary>
		private int currentAmount;
		/// <summary>
		/// Setting the amount refreshes the quantity label and the total price; a cost of 60 with
		/// amount 2 shows 120.
		/// </summary>
		private int CurrentAmount {
			get {
				return currentAmount;
			}
			set {
				currentAmount = value;
				currentAmountLabel.text = value.ToString();
				price.text = (shopContent.cost * currentAmount).ToString();
			}
		}
		
		private int purchaseLimit;
		private ShopContentInfo shopContent;
		private ShopType purchaseType;
		private ShopCommand command;
		/// <summary>
		/// This is the slider distance for one unit. With a limit of 4 a unit is 0.25, and a limit
		/// of 0 gives 0 instead of a division by zero.
		/// </summary>
		private float UnitOnSlider {
			get {
			if (purchaseLimit == 0)
				return 0;
				return 1.0f / purchaseLimit;
			}
		}

		public void Initialize(ShopContentInfo shopContent, ShopType purchaseType) {
				// The command is read from ShopSceneController.Instance, so the popup must be
				// initialized after the shop scene has run OnStart.
				command = ShopSceneController.Instance.Command;
				this.shopContent = shopContent;
				this.purchaseType = purchaseType;
				purchaseLimit = GetPurchaseLimit(shopContent, purchaseType);

				SwitchShopMode(purchaseType);
				LoadThumbnail(shopContent);
				ShowRarity(shopContent);

				IThumbnail thumb = shopContent.content.Master;
				title.text = thumb.Title;
				description.text = thumb.ThumbDescription;
				price.text = shopContent.cost.ToString();
				sliderIcon.gameObject.SetActive(false);
				personCoinContainer.gameObject.SetActive(false);
				var personFund = purchaseType == ShopType.coin ? User.Instance.PersonInfo.coin : User.Instance.PersonInfo.medal;

				// Buying is enabled only when at least one unit is affordable, meaning the unit
				// cost does not exceed the balance.
				positiveBtn.Enabled = shopContent.cost <= personFund;
		}

		public void OnOpen () {
				personCoinContainer.gameObject.SetActive (true);
				sliderIcon.gameObject.SetActive(true);
				// With no affordable units the slider is set to 0.001; otherwise it starts at 0,
				// which UpdateCurrentAmount raises to one unit.
				if (purchaseLimit == 0) {
					slider.value = 0.001f;
				} else {
					slider.value = 0;
				}
		}

		public void UpdateCurrentAmount() {
				// The lower bound keeps one item selected whenever the limit is above zero. With
				// limit 4 and the slider at 0.6, the amount is 0.6 × 4 = 2.4, rounded to 2.
				slider.value = Mathf.Min (Mathf.Max(slider.value, UnitOnSlider), purchaseLimit);
				CurrentAmount = Mathf.RoundToInt(slider.value * purchaseLimit);
		}

		public void OnIncreaseBtn() {
				slider.value += UnitOnSlider;
		}

		public void OnDecreaseBtn() {
				slider.value -= UnitOnSlider;
		}

		public void OnBuyBtn() {
				var confirmMsg = CreateConfirmMessage(shopContent, CurrentAmount, purchaseType);
				CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(confirmMsg,
					new PopupButton(Localizer.Translate(DictionaryKeys.Common.Cancel), () => {
						CustomStackPopupManager.Instance.Close();
					}),
					new PopupButton(Localizer.Translate(DictionaryKeys.Shop.Buy), () => {
						// The amount is read when Buy is pressed, and Close is given to RequestBuy
						// as its completion callback.
						command.RequestBuy(shopContent, CurrentAmount, Close);
					}));
		}

		public void OnCancelBtn() {
				Close();
		}

		private void Close() {
				personCoinContainer.gameObject.SetActive(false);
				CustomStackPopupManager.Instance.Close();
		}

		/// <summary>
		/// Integer division gives the number of affordable units; 250 coins at a cost of 60 gives
		/// 4. Any type other than medal or coin gets 0.
		/// </summary>
		private int GetPurchaseLimit(ShopContentInfo content, ShopType type) {
				switch (type) {
				case ShopType.medal:
			    		return User.Instance.PersonInfo.medal / content.cost;
				case ShopType.coin:
			    		return User.Instance.PersonInfo.coin / content.cost;
				default:
						return 0;
				}
		}

		private void LoadThumbnail(ShopContentInfo shopContent) {
				var thumb = Unity.LoadThumbnail (shopContent.content, ItemThumbnailBase.ThumbnailType.Large,
					thumbContainer.gameObject, thumbContainer.depth, true);
				thumb.GetComponent<ButtonAction>().Enabled = false;
		}

		private void ShowRarity(ShopContentInfo shopContent) {
				// Characters show rarity 0, and items and accessories show the rarity from their
				// master. Other master types leave the rarity view unchanged.
				switch (shopContent.content.ContentMasterType) {
			case IncentiveContent.MasterType.Character:
				rarityView.SetRarity (0);
				break;
			case IncentiveContent.MasterType.Item:
						rarityView.SetRarity((shopContent.content.Master as ItemMaster).rarity);
				break;
			case IncentiveContent.MasterType.Accessory:
						rarityView.SetRarity((shopContent.content.Master as AccessoryMaster).rarity);
				break;
				}
		}

		private void SwitchShopMode(ShopType purchaseType) {
				priceCoinIcon.gameObject.SetActive(purchaseType == ShopType.coin);
				personCoinIcon.gameObject.SetActive(purchaseType == ShopType.coin);

				priceMedalIcon.gameObject.SetActive(purchaseType == ShopType.medal);
				personMedalIcon.gameObject.SetActive(purchaseType == ShopType.medal);

				switch (purchaseType) {
				case ShopType.coin:
						personFunds.text = User.Instance.PersonInfo.coin.ToString();
						break;
				case ShopType.medal:
						personFunds.text = User.Instance.PersonInfo.medal.ToString();
						break;
				}
		}

		private string CreateConfirmMessage(ShopContentInfo shopContent, int amount, ShopType purchaseType) {
				// The total is cost × amount. An unknown ShopType leaves the currency name empty,
				// and the title, amount, total and currency fill the ConfirmBuy text in that
				// order.
				var fund = shopContent.cost * amount;
				var type = string.Empty;
				switch (purchaseType) {
				case ShopType.coin:
						type = Localizer.Translate(DictionaryKeys.Shop.Coin);
						break;
				case ShopType.medal:
						type = Localizer.Translate(DictionaryKeys.Shop.Medal);
						break;
				}

				return Localizer.Translate(DictionaryKeys.Shop.ConfirmBuy, shopContent.content.Master.Title, amount, fund, type);
		}
}
