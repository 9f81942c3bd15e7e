/*
 * Runs one product listing as callbacks. Execute checks that the store is usable, that a query
 * handler is set and that no purchase is open, then gives the handler StartQuery and Fail. The
 * handler calls StartQuery with the product ids, which asks the store and turns its entries into
 * Products for the success handler.
 */
using System;
using System.Collections.Generic;
using Store;

namespace Jackpot.Billing
{
	/// <summary>
	/// Lists products: the game's query request names the product ids (from its server), then
	/// the store lists them. Exactly one of the success or failure handlers runs.
	/// </summary>
	public class QueryContext
	{
		private Action<Action<List<string>>, Action<QueryError>> queryRequest;
		private Action<List<Product>> success;
		private Action<QueryError> failure;

		public QueryContext OnQueryRequest(Action<Action<List<string>>, Action<QueryError>> handler)
		{
			queryRequest = handler;
			return this;
		}

		public QueryContext OnSuccess(Action<List<Product>> handler)
		{
			success = handler;
			return this;
		}

		public QueryContext OnFailure(Action<QueryError> handler)
		{
			failure = handler;
			return this;
		}

		public void Execute()
		{
			var service = BillingService.Instance;
			// A missing query handler fails here, since nothing else supplies the product ids.
			if (!service.IsBillingSupported() || queryRequest == null)
			{
				Fail(QueryError.InvalidOperation("billing is not supported, or no query request"));
				return;
			}
			// Listing is refused while a purchase is between its start at the store and its end.
			if (service.IsPurchasing)
			{
				Fail(QueryError.StillPurchasing("a purchase is still open"));
				return;
			}
			queryRequest(StartQuery, Fail);
		}

		private void StartQuery(List<string> productIds)
		{
			StoreService.QueryProducts(productIds,
				storeProducts =>
				{
					// ConvertAll keeps the store's order and copies each field one to one.
					var products = storeProducts.ConvertAll(p => new Product(p.Id, p.Title, p.Description, p.Price, p.PriceValue, p.CurrencyCode));
					if (success != null)
					{
						success(products);
					}
				},
				message => Fail(QueryError.FailedOnPlatformQuery(message)));
		}

		private void Fail(QueryError error)
		{
			// With no failure handler the error is dropped.
			if (failure != null)
			{
				failure(error);
			}
		}
	}
}
