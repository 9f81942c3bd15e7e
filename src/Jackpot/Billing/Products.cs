namespace Jackpot.Billing
{
	/// <summary>
	/// A product the store sells, as the store lists it.
	/// </summary>
	public class Product
	{
		public Product(string id, string title, string description, string price, decimal priceValue, string currencyCode)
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

		/// <summary>The price as the store writes it, with its currency.</summary>
		public string Price { get; private set; }

		public decimal PriceValue { get; private set; }

		public string CurrencyCode { get; private set; }

		public override string ToString()
		{
			return string.Format("[Product: Id={0}, Title={1}, Price={2}]", Id, Title, Price);
		}
	}

	/// <summary>
	/// A product about to be bought; the game may give it a payload (from its server) that the
	/// store keeps with the purchase.
	/// </summary>
	public class PrePurchaseProduct
	{
		public PrePurchaseProduct(Product product)
		{
			Product = product;
		}

		public Product Product { get; private set; }

		public string Id { get { return Product.Id; } }

		public string Payload { get; set; }
	}

	/// <summary>
	/// A product the store reports paid, with what the game's server checks: the receipt (iOS),
	/// or the signed data and its signature (Android).
	/// </summary>
	public class PurchasedProduct
	{
		public PurchasedProduct(Product product, string transactionId, string receipt, string signedData, string signature, string payload)
		{
			Product = product;
			TransactionId = transactionId;
			Receipt = receipt;
			SignedData = signedData;
			Signature = signature;
			Payload = payload;
		}

		public Product Product { get; private set; }

		public string Id { get { return Product.Id; } }

		public string TransactionId { get; private set; }

		public string Receipt { get; private set; }

		public string SignedData { get; private set; }

		public string Signature { get; private set; }

		public string Payload { get; private set; }
	}
}
