/// <summary>
/// Where the billing flow stands (BillingViewModel.State); BillingManager reports a result when
/// it reaches one of the end states.
/// </summary>
public enum BillingState
{
	None,
	Loading,
	LoadProductsSuccess,
	LoadProductsFailed,
	Purchasing,
	PurchaseSuccess,
	PurchaseFailed,
	PurchaseCancelled,
	PurchaseDeferred,
	BillingNotSupported,
	InMaintenance,
	StillPurchasing,
	ReceiptOutOfDate,
	ReceiptRefreshing,
	ReceiptRefreshFailed,
}
