/*
 * Top screen of the shop: it shows the player's medal and coin balances, kept in step with the two
 * view models through bindings, and it opens the medal or coin content list as a popup. While a
 * list is opened the balance containers are hidden, and the second callback given to the popup
 * manager shows them again. The item box and back buttons move to other scenes.
 */
using UnityEngine;
using Jackpot;
using Peldaria;
using Jalvezo.Common;

public class ShopView : MonoBehaviour {

		[SerializeField]
		private GameObject personMedalContainer;
		[SerializeField]
		private UILabel personMedal;
		[SerializeField]
		private GameObject personCoinContainer;
		[SerializeField]
		private UILabel personCoin;

		private ShopViewModel medalShopVM;
		private ShopViewModel coinShopVM;

		public void Initialize(ShopViewModel medalShopVM, ShopViewModel coinShopVM) {
				this.medalShopVM = medalShopVM;
				this.coinShopVM = coinShopVM;

				// Each later change to a model's PersonFunds rewrites the matching label with the
				// new value.
				medalShopVM.PersonFunds.Bind(OnUpdatePersonMedal);
				coinShopVM.PersonFunds.Bind(OnUpdatePersonCoin);
		}

		public void OnOpenMedalShopView() {
				SwitchPersonFunds(false);

				// The first callback calls OnOpen on the list, and Initialize is then called on
				// the returned object with the medal model and type.
				var viewObj = CustomStackPopupManager.Instance.Open (ShopContentListView.PrefabPath, (GameObject go) => {
						var shopContentListView = go.GetComponent<ShopContentListView> ();
						shopContentListView.OnOpen ();
				}, (GameObject go) => SwitchPersonFunds(true), null);

				var viewController = viewObj.GetComponent<ShopContentListView> ();
				viewController.Initialize(medalShopVM, ShopType.medal);
		}

		public void OnOpenCoinShopView() {
				SwitchPersonFunds(false);

				var viewController = CustomStackPopupManager.Instance.Open (ShopContentListView.PrefabPath, (GameObject go) => {
						var shopContentListView = go.GetComponent<ShopContentListView> ();
						shopContentListView.OnOpen ();
				}, (GameObject go) => SwitchPersonFunds(true), null).GetComponent<ShopContentListView> ();
				viewController.Initialize(coinShopVM, ShopType.coin);
		}

		public void OnItemBoxBtn() {
				SceneManager.GotoSceneWithMenuSetAsync(SceneName.ItemBox);
		}

		public void OnClickBackButton () {
				SceneManager.GotoSceneWithMenuSetAsync (SceneName.Home);
		}

		private void SwitchPersonFunds(bool visible) {
				personMedalContainer.SetActive(visible);
				personCoinContainer.SetActive(visible);
		}

		private void OnUpdatePersonMedal(object sender, PropertyChangedEventArgs<int> e) {
				personMedal.text = e.NewValue.ToString();
		}

		private void OnUpdatePersonCoin(object sender, PropertyChangedEventArgs<int> e) {
				personCoin.text = e.NewValue.ToString();
		}
}
