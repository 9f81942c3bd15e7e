/*
 * Runs one purchase as a chain of callbacks. Execute checks store support, runs the pre-purchase
 * handler if one is set and starts the store purchase. The store's paid report enters Deliver,
 * which BillingService.Resume also calls for purchases left open. Check asks the purchased-request
 * handler; on approval Finish closes the store transaction and reports success, and failures go to
 * Fail. An out-of-date receipt may loop once through a refresh. Handlers set with the On… methods
 * take precedence over the service's, and BillingService.IsPurchasing is set on entering the store
 * and cleared by Finish or Fail.
 */
using System;
using Store;

namespace Jackpot.Billing
{
	/// <summary>
	/// One purchase: the game's pre-purchase step, the store's purchase, the game's check of
	/// what the store reports paid, then success (the store's transaction is closed) or failure.
	/// Exactly one of the success or failure handlers runs, unless a receipt refresh waits on the
	/// player.
	/// </summary>
	public class PurchaseContext
	{
		private readonly Product product;
		private Action<PurchasedProduct, Action<PurchasedProduct>, Action<PurchaseError>> purchasedRequest;
		private Action<Product> successPurchase;
		private Action<PurchasedProduct, Action, Action> refreshReceipt;
		private Action<PurchaseError> failurePurchase;
		/// <summary>
		/// Set after one accepted refresh; a second ReceiptOutOfDate then fails instead of asking
		/// again, so the refresh runs at most once.
		/// </summary>
		private bool refreshed;

		public PurchaseContext(Product product)
		{
			this.product = product;
		}

		private static BillingService Service { get { return BillingService.Instance; } }

		public PurchaseContext OnPurchasedRequest(Action<PurchasedProduct, Action<PurchasedProduct>, Action<PurchaseError>> handler)
		{
			purchasedRequest = handler;
			return this;
		}

		public PurchaseContext OnSuccessPurchase(Action<Product> handler)
		{
			successPurchase = handler;
			return this;
		}

		public PurchaseContext OnRefreshReceipt(Action<PurchasedProduct, Action, Action> handler)
		{
			refreshReceipt = handler;
			return this;
		}

		public PurchaseContext OnFailurePurchase(Action<PurchaseError> handler)
		{
			failurePurchase = handler;
			return this;
		}

		public void Execute()
		{
			if (!Service.IsBillingSupported())
			{
				Fail(PurchaseError.BillingNotSupported(product.Id, "billing is not supported"));
				return;
			}
			var prePurchase = Service.PrePurchaseRequest;
			var prePurchaseProduct = new PrePurchaseProduct(product);
			// Without a pre-purchase handler, the store purchase starts with no payload (Payload
			// stays null).
			if (prePurchase == null)
			{
				StartPlatformPurchase(prePurchaseProduct);
				return;
			}
			prePurchase(prePurchaseProduct, StartPlatformPurchase, Fail);
		}

		/// <summary>
		/// Hands a purchase the store reports paid to the game's check.
		/// </summary>
		internal void Deliver(StorePurchase storePurchase)
		{
			Service.IsPurchasing = true;
			// The store's receipt fills both Receipt and SignedData, and Signature is empty.
			var purchased = new PurchasedProduct(product, storePurchase.TransactionId, storePurchase.Receipt, storePurchase.Receipt, string.Empty, storePurchase.Payload);
			Check(purchased, storePurchase);
		}

		private void StartPlatformPurchase(PrePurchaseProduct prePurchaseProduct)
		{
			Service.IsPurchasing = true;
			StoreService.Purchase(prePurchaseProduct.Id, prePurchaseProduct.Payload, Deliver, (failure, message) =>
			{
				Fail(PurchaseError.FailedOnPlatformPurchase(prePurchaseProduct.Id, failure + ": " + message));
			});
		}

		private void Check(PurchasedProduct purchased, StorePurchase storePurchase)
		{
			var request = purchasedRequest ?? Service.PurchasedRequest;
			// With no check handler at all, the store's report is accepted and the purchase
			// finishes unchecked.
			if (request == null)
			{
				Finish(storePurchase);
				return;
			}
			request(purchased, p => Finish(storePurchase), error => OnCheckFailed(purchased, storePurchase, error));
		}

		private void OnCheckFailed(PurchasedProduct purchased, StorePurchase storePurchase, PurchaseError error)
		{
			var refresh = refreshReceipt ?? Service.RefreshReceipt;
			// Only ReceiptOutOfDate together with a refresh handler leads to a refresh; any other
			// error fails as given.
			if (error.PurchasedResponseKind != PurchasedResponseKind.ReceiptOutOfDate || refresh == null)
			{
				Fail(error);
				return;
			}
			if (refreshed)
			{
				Fail(PurchaseError.FailedOnRefreshReceipt(purchased.Id, "the receipt is still out of date"));
				return;
			}
			// The player is asked; the purchase waits for the answer.
			refresh(purchased,
				() =>
				{
					refreshed = true;
					Check(purchased, storePurchase);
				},
				() => Fail(PurchaseError.Cancelled(purchased.Id, "receipt refresh cancelled")));
		}

		private void Finish(StorePurchase storePurchase)
		{
			// The transaction is closed only here, after the check passed or was skipped; Fail
			// leaves it open at the store.
			StoreService.FinishPurchase(storePurchase);
			Service.IsPurchasing = false;
			var success = successPurchase ?? Service.SuccessPurchase;
			if (success != null)
			{
				success(product);
			}
		}

		private void Fail(PurchaseError error)
		{
			// Clears the purchasing flag without closing the store transaction, so a paid but
			// failed purchase stays unfinished at the store.
			Service.IsPurchasing = false;
			var failure = failurePurchase ?? Service.FailurePurchase;
			if (failure != null)
			{
				failure(error);
			}
		}
	}
}
