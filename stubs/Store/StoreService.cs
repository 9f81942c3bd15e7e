// Stand-in for the platform app store's in-app purchase service (the App Store / Google Play
// billing that the game's billing library talks to). It knows the products the game asks for,
// under their ids, and it answers every purchase unpaid: no payment is ever taken, so the store
// reports the purchase as not paid. Only a test may mark one product paid (PayNextPurchaseForTest).
using System;
using System.Collections.Generic;

namespace Store
{
	/// <summary>A product as the store lists it.</summary>
	public class StoreProduct
	{
		public StoreProduct(string id, string title, string description, string price, decimal priceValue, string currencyCode)
		{
			Id = id;
			Title = title;
			Description = description;
			Price = price;
			PriceValue = priceValue;
			CurrencyCode = currencyCode;
		}

		public string Id { get; private set; }
		public string Title { get; private set; }
		public string Description { get; private set; }
		public string Price { get; private set; }
		public decimal PriceValue { get; private set; }
		public string CurrencyCode { get; private set; }
	}

	/// <summary>A paid purchase as the store hands it over.</summary>
	public class StorePurchase
	{
		public StorePurchase(string productId, string transactionId, string receipt, string payload)
		{
			ProductId = productId;
			TransactionId = transactionId;
			Receipt = receipt;
			Payload = payload;
		}

		public string ProductId { get; private set; }
		public string TransactionId { get; private set; }
		public string Receipt { get; private set; }
		public string Payload { get; private set; }
	}

	public enum StorePurchaseFailure
	{
		/// <summary>No payment was made.</summary>
		NotPaid,
		/// <summary>The product id is not one the store sells.</summary>
		UnknownProduct,
		/// <summary>Another purchase is still open.</summary>
		AlreadyPurchasing,
	}

	public static class StoreService
	{
		private static readonly List<StorePurchase> unfinished = new List<StorePurchase>();
		private static string paidProductForTest;
		private static bool purchasing;
		private static int transactionCount;

		/// <summary>The store is reachable and the device may buy.</summary>
		public static bool IsAvailable
		{
			get { return true; }
		}

		/// <summary>
		/// Lists the products with these ids. The stand-in has no price list of its own: each
		/// product is listed under its id, with no price.
		/// </summary>
		public static void QueryProducts(IEnumerable<string> productIds, Action<List<StoreProduct>> onSuccess, Action<string> onFailure)
		{
			if (productIds == null)
			{
				onFailure("no product ids");
				return;
			}
			var products = new List<StoreProduct>();
			foreach (var id in productIds)
			{
				if (!string.IsNullOrEmpty(id))
				{
					products.Add(new StoreProduct(id, id, string.Empty, string.Empty, 0m, string.Empty));
				}
			}
			onSuccess(products);
		}

		/// <summary>
		/// Buys one product. The stand-in takes no payment and answers NotPaid, unless a test
		/// marked this product paid with PayNextPurchaseForTest.
		/// </summary>
		public static void Purchase(string productId, string payload, Action<StorePurchase> onPurchased, Action<StorePurchaseFailure, string> onFailure)
		{
			if (string.IsNullOrEmpty(productId))
			{
				onFailure(StorePurchaseFailure.UnknownProduct, "unknown product");
				return;
			}
			if (purchasing)
			{
				onFailure(StorePurchaseFailure.AlreadyPurchasing, "another purchase is open");
				return;
			}
			if (paidProductForTest != productId)
			{
				onFailure(StorePurchaseFailure.NotPaid, "not paid: " + productId);
				return;
			}
			paidProductForTest = null;
			purchasing = true;
			transactionCount++;
			var purchase = new StorePurchase(productId, "transaction-" + transactionCount, "receipt-" + productId + "-" + transactionCount, payload);
			unfinished.Add(purchase);
			onPurchased(purchase);
		}

		/// <summary>Closes a purchase the game has delivered.</summary>
		public static void FinishPurchase(StorePurchase purchase)
		{
			unfinished.Remove(purchase);
			purchasing = unfinished.Count > 0;
		}

		/// <summary>Paid purchases not finished yet (to be delivered again on resume).</summary>
		public static List<StorePurchase> GetUnfinishedPurchases()
		{
			return new List<StorePurchase>(unfinished);
		}

		/// <summary>
		/// For tests only: the next purchase of this product is answered as paid.
		/// </summary>
		public static void PayNextPurchaseForTest(string productId)
		{
			paidProductForTest = productId;
		}
	}
}
