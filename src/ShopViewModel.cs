/*
 * Holds one currency's bindable balance and bindable list of shop contents; the balance starts at
 * 100 for medal and coin and at 0 for any other type.
 */
using UnityEngine;														
using Jackpot;															
using Peldaria;

public class ShopViewModel {
		public BindableObject<int> PersonFunds { get; private set; }
		public BindableList<ShopContentInfo> Contents { get; private set;}

		private ShopType type;

		public ShopViewModel(ShopType type) {
				this.type = type;
				PersonFunds = new BindableObject<int>(GetPossesionFund(type));
				Contents = new BindableList<ShopContentInfo>();
		}

		private int GetPossesionFund(ShopType type) {
switch (type) {
case ShopType.medal:
return 100;
case ShopType.coin:
return 100;
default:
return 0;
}
		}
}
