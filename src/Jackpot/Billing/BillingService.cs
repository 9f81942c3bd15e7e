using System;
using System.Collections.Generic;
using Store;

namespace Jackpot.Billing
{
	/// <summary>
	/// The game's access to the platform store. Initialize gives the game's handlers for every
	/// purchase: before buying (a payload from the game's server), after the store reports a
	/// purchase paid (the server's check of the receipt), success, failure and receipt refresh.
	/// A PurchaseContext may give its own handlers for one purchase; the rest come from here.
	/// </summary>
	public class BillingService
	{
		private static readonly BillingService instance = new BillingService();

		private BillingService()
		{
		}

		public static BillingService Instance { get { return instance; } }

		internal Action<PrePurchaseProduct, Action<PrePurchaseProduct>, Action<PurchaseError>> PrePurchaseRequest { get; private set; }

		internal Action<PurchasedProduct, Action<PurchasedProduct>, Action<PurchaseError>> PurchasedRequest { get; private set; }

		internal Action<Product> SuccessPurchase { get; private set; }

		internal Action<PurchaseError> FailurePurchase { get; private set; }

		internal Action<PurchasedProduct, Action, Action> RefreshReceipt { get; private set; }

		/// <summary>The key Android purchases are signed with (not used by this store).</summary>
		internal string PublicKeyAndroid { get; private set; }

		/// <summary>A purchase is between its start at the store and its end.</summary>
		internal bool IsPurchasing { get; set; }

		public void Initialize(
			Action<PrePurchaseProduct, Action<PrePurchaseProduct>, Action<PurchaseError>> prePurchaseRequest,
			Action<PurchasedProduct, Action<PurchasedProduct>, Action<PurchaseError>> purchasedRequest,
			Action<Product> successPurchase,
			Action<PurchaseError> failurePurchase,
			Action<PurchasedProduct, Action, Action> refreshReceipt,
			string publicKeyAndroid)
		{
			PrePurchaseRequest = prePurchaseRequest;
			PurchasedRequest = purchasedRequest;
			SuccessPurchase = successPurchase;
			FailurePurchase = failurePurchase;
			RefreshReceipt = refreshReceipt;
			PublicKeyAndroid = publicKeyAndroid;
		}

		/// <summary>
		/// Whether the store takes purchases on this device (whether or not Initialize has run).
		/// </summary>
		public bool IsBillingSupported()
		{
			return StoreService.IsAvailable;
		}

		/// <summary>
		/// Takes up purchases the store reports paid but the game has not finished (say, the
		/// program stopped before the server's check): each goes through the check again.
		/// </summary>
		public void Resume()
		{
			if (!IsBillingSupported() || IsPurchasing)
			{
				return;
			}
			foreach (var storePurchase in StoreService.GetUnfinishedPurchases())
			{
				var product = new Product(storePurchase.ProductId, storePurchase.ProductId, string.Empty, string.Empty, 0m, string.Empty);
				new PurchaseContext(product).Deliver(storePurchase);
			}
		}
	}
}
