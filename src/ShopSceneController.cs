/*
 * Sets up the shop scene. It registers itself as the static Instance and starts the shop music,
 * then on start builds one view model per currency, binds them to the view, plays the welcome
 * effect and has the new ShopCommand request the content.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MiniJSON;
using Peldaria;
using Jackpot;
using Jalvezo.Common;

public class ShopSceneController : BaseSceneController {
		public static ShopSceneController Instance { get; set; }
		public ShopCommand Command { get; private set; }

		[SerializeField]
		private ShopView view;
		[SerializeField]
		private ShopEffectView effectView;

		protected override void OnAwake () {
				IsShowHeader = false;
				Instance = this;
				SceneManager.IsReadyFadeIn = true;
				SoundManager.Instance.PostEvent (SoundEvents.Bgm.Common.PlayShop);
		}
		protected override void OnStart () {
				var medalVM = new ShopViewModel(ShopType.medal);
				var coinVM = new ShopViewModel(ShopType.coin);

				this.view.Initialize(medalVM, coinVM);
				this.effectView.StartWelcomeEffect();

				// The command takes the coin model first, while the view takes the medal model
				// first.
				this.Command = new ShopCommand(coinVM, medalVM);
				this.Command.RequestShopContent();
		}
		public static void SceneLoadEvent (BaseSceneController.BaseParams args) {
				var shopIds = new MasterConnection<ShopMaster>().GetAll().Select(master => master.id);
				var query = new Dictionary<string, object> {
						{"shop_ids", Json.Serialize (new List<int> (shopIds))}
				};
				// The callback only sets IsReadyLoad, so loading waits for this request, which
				// sends every ShopMaster id as a JSON array.
				ApiRequest.Call<ShopContentListResponse> (query, response => {
						SceneManager.IsReadyLoad = true;
				});
		}
		protected override void OnEscape () {
				this.view.OnClickBackButton ();
		}
}
