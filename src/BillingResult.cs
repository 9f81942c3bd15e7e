/*
 * Holds one billing outcome as read-only properties: the store and Peldaria product lists, the
 * product being purchased in both forms, the billing error and the server API error code. The
 * one-argument constructor sets only Error, leaving the other properties at their defaults.
 */
using System.Collections.Generic;
using Jackpot;
using Jackpot.Billing;

public class BillingResult {
    public BillingResult(BillingErrorType error) {
        Error = error;
    }

	public BillingResult(List<Product> products, List<Peldaria.Product> peldariaProducts, Product purchaseProduct, Peldaria.Product purchasePeldariaProduct, BillingErrorType error, Peldaria.ErrorCode apiErrorCode) {
		Products = products;
		PeldariaProducts = peldariaProducts;
		PurchaseProduct = purchaseProduct;
		PurchasePeldariaProduct = purchasePeldariaProduct;
		Error = error;
		ApiErrorCode = apiErrorCode;
	}

    public List<Product> Products { get; private set; }
	public List<Peldaria.Product> PeldariaProducts { get; private set; }
    public Product PurchaseProduct { get; private set; }
	public Peldaria.Product PurchasePeldariaProduct { get; private set; }

    public BillingErrorType Error { get; private set; }
	public Peldaria.ErrorCode ApiErrorCode { get; private set; }

    /// <summary>
    /// With no product list it prints every field on one line. Otherwise it prints each product on
    /// its own line followed by Error only, leaving out the other fields.
    /// </summary>
    public override string ToString() {
        if (Products == null) {
            return string.Format("[BillingResult: Products={0}, PeldariaProducts={1}, PurchaseProduct={2}, PurchaseProduct={3}, Error={4}, ApiErrorCode={5}]", Products, PeldariaProducts, PurchaseProduct, PurchasePeldariaProduct, Error, ApiErrorCode);
        }

        string text = "[BillingResult:\n";
        foreach (var product in Products) {
            text += " " + product.ToString() + "\n";
        }

        text += " Error: " + Error.ToString() + "\n]";

        return text;
    }
}
