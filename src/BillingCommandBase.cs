/*
 * Supplies the callbacks a billing flow calls around a store purchase. On Android, a pre-purchase
 * step gets a payload from the game server before the purchase starts. A post-purchase step sends
 * the receipt (iOS) or the signed data and signature (Android) to the server before the purchase
 * is finished. Receipt refresh, success and failure handlers complete the set. Each step hands
 * control back through the continuation or failure delegate it is given, so the caller's flow
 * resumes only once the server answers; other platforms skip the server and continue at once.
 * Subclasses may override any virtual step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jackpot;
using Jackpot.Billing;

public abstract class BillingCommandBase
{
	protected BillingCommandBase(Jackpot.ILogger logger)
	{
		this.Logger = logger;
	}

	protected Jackpot.ILogger Logger { get; private set; }

	/// <summary>
	/// Only Android waits for a server payload before the purchase starts; on every other platform
	/// startPurchase runs at once with the product unchanged.
	/// </summary>
	protected virtual void PrePurchaseRequest(PrePurchaseProduct prePurchaseProduct, System.Action<PrePurchaseProduct> startPurchase, System.Action<PurchaseError> failurePrePurchase)
	{
		if (Platform.IsAndroid()) {
			AndroidPrePurchaseRequest(prePurchaseProduct, startPurchase, failurePrePurchase);
			return;
		}

		startPurchase(prePurchaseProduct);
	}

	/// <summary>
	/// iOS is checked before Android; on any other platform, such as the editor, finishPurchase
	/// runs at once with no server verification.
	/// </summary>
	protected virtual void PurchasedRequest(PurchasedProduct purchasedProduct, System.Action<PurchasedProduct> finishPurchase, System.Action<PurchaseError> failurePurchasedRequest)
	{
		if (Platform.IsIos()) {
			IosPostPurchaseRequest(purchasedProduct, finishPurchase, failurePurchasedRequest);
			return;
		}

		if (Platform.IsAndroid()) {
			AndroidPostPurchaseRequest(purchasedProduct, finishPurchase, failurePurchasedRequest);
			return;
		}

		finishPurchase(purchasedProduct);
	}

	protected System.Action HandleRefreshReceipt { get; set; }
	protected System.Action HandleCancelRefreshReceipt { get; set; }

	protected virtual void RefreshReceipt(PurchasedProduct purchasedProduct, System.Action refreshReceipt, System.Action cancelRefreshReceipt)
	{
		// In the editor neither refreshReceipt nor cancelRefreshReceipt is invoked, so a caller
		// waiting on one of them gets no callback.
		if (Platform.IsEditor()) { return; }
		Log("Default RefreshReceipt: " + purchasedProduct.Id);

		ConfirmRefreshReceipt(refreshReceipt, cancelRefreshReceipt);
	}

	protected virtual void SuccessPurchase(Product product)
	{
		Log(string.Format("Success Purchase: {0}", product.Id));
		Jalvezo.Common.Ad.SendPurchased(product);
	}

	protected virtual void FailurePurchase(PurchaseError error)
	{
		Log("PurchaseCommands:FailurePurchase: " + error.Message);
		
		// The branches are tried in order and the first matching flag wins; only errors matching
		// none of them reach the generic log at the end. Deferred purchases are only logged.
		if (error.IsDeferredOnPlatformPurchase) {
			Log("Deferred Purchase: " + error.ProductId);
			return;
		} else if (error.IsFailedOnPlatformFinishPurchase) {

			// A finish-purchase failure starts a product query for just the failed product id.
			// Both outcomes are only logged, and the method returns without waiting for the query.
			QueryContext queryContext = new QueryContext ();

			queryContext.OnQueryRequest (
				(startQuery, failureQuery) => { 
					startQuery (new List<string> { error.ProductId });
				})
				.OnSuccess(
					products => {
						UnityEngine.Debug.Log("consume fail item success");
					})
				.OnFailure(
					queryError => {
						UnityEngine.Debug.Log("consume fail item fail");
					})
				.Execute ();

			return;
		} else if (error.IsFailedOnPurchasedRequest) {
			// ReceiptOutOfDate is the kind IosPostPurchaseRequest assigns when the server answers
			// PURCHASE_INVALID_IN_APP.
			if (error.PurchasedResponseKind == PurchasedResponseKind.ReceiptOutOfDate) {
				Log("ReceiptOutOfDate: " + error.ProductId);
			} else {
				Log("RequestFail: " + error.ProductId);
			}

			return;
		} else if(error.IsFailedOnRefreshReceipt) {
			Log("RefreshReceiptFailed: " + error.ProductId);
			return;
		}

		Log("Failure Purchase: " + error.ToString());
	}

	/// <summary>
	/// Each popup button closes the popup before running its delegate, so one choice runs either
	/// refreshReceipt or cancelRefreshReceipt. The log line runs right after the popup opens,
	/// before the user answers.
	/// </summary>
	protected virtual void ConfirmRefreshReceipt(System.Action refreshReceipt, System.Action cancelRefreshReceipt)
	{
		CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(Peldaria.Localizer.Translate(Jalvezo.Common.DictionaryKeys.StoneShop.ConfirmReceiptRefresh),
				new PopupButton(Jalvezo.Common.DictionaryKeys.Common.No, () => { CustomStackPopupManager.Instance.Close();cancelRefreshReceipt(); }),
				new PopupButton(Jalvezo.Common.DictionaryKeys.Common.Yes, () => { CustomStackPopupManager.Instance.Close();refreshReceipt(); })
			);
		Log("Default ConfirmRefreshReceipt.");
	}

	protected virtual void Log(string text)
	{
		Logger.Debug(text);
	}

	private void AndroidPrePurchaseRequest(PrePurchaseProduct prePurchaseProduct, System.Action<PrePurchaseProduct> startPurchase, System.Action<PurchaseError> failurePrePurchase)
	{
		Log("AndroidPrePurchaseRequest start.");
		try {
			// Sends no parameters and stores the response payload on the product before
			// startPurchase runs. An API error code and an exception thrown while making the call
			// both end in the same FailedOnPrePurchase error.
			ApiRequest.CallIgnoreSystemError<Peldaria.PurchaseGooglePreResponse>(null,
				(Dictionary<string, object> response) => {
					var result = new Peldaria.PurchaseGooglePreResponse(response);
					prePurchaseProduct.Payload = result.payload;
					Log("android payload:" + result.payload);
					startPurchase(prePurchaseProduct);
				},
				(Peldaria.ErrorCode errorCode) => {
					Log("AndroidPrePurchaseRequest Api Error");
					var error = PurchaseError.FailedOnPrePurchase(prePurchaseProduct.Id, "AndroidPrePurchaseRequest Api Error");
					failurePrePurchase(error);
				});
		} catch {
			Log("AndroidPrePurchaseRequest Api Error");
			var error = PurchaseError.FailedOnPrePurchase(prePurchaseProduct.Id, "AndroidPrePurchaseRequest Api Error");
			failurePrePurchase(error);
		}
	}


	private void IosPostPurchaseRequest(PurchasedProduct purchasedProduct, System.Action<PurchasedProduct> finishPurchase, System.Action<PurchaseError> failurePurchasedRequest)
	{
		Log("IosPostPurchaseRequest start.");
		Log("receipt:" + purchasedProduct.Receipt.Substring(0, 10) + "...");
		try {
			var param = new Dictionary<string, object> { { "receipt", purchasedProduct.Receipt } };

			// On success the returned user data replaces User.Instance.PersonInfo before
			// finishPurchase runs.
			ApiRequest.CallIgnoreSystemError<Peldaria.PurchaseAppleResponse>(param,
				(Dictionary<string, object> response) => {
					var result = new Peldaria.PurchaseAppleResponse(response);
					Jalvezo.Common.User.Instance.PersonInfo = result.me;
					Log("IosPostPurchaseRequest success.");
					finishPurchase(purchasedProduct);
				},
				(Peldaria.ErrorCode errorCode) => {
					Log("IosPostPurchaseRequest Api Error: " + errorCode.ToString());
					PurchaseError error;
					// MAINTENANCE maps to a maintenance error and PURCHASE_INVALID_IN_APP to
					// FailedOnPurchasedRequest tagged ReceiptOutOfDate. Any other code becomes a
					// plain FailedOnPurchasedRequest carrying the code text.
					if (errorCode == Peldaria.ErrorCode.MAINTENANCE) {  
						error = PurchaseError.MaintenaceAppServer(purchasedProduct.Id, "IosPostPurchaseRequest Maintenace Error");
					} else if (errorCode == Peldaria.ErrorCode.PURCHASE_INVALID_IN_APP) {
						error = PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, "IosPostPurchaseRequest Receipt InApp Element Error", PurchasedResponseKind.ReceiptOutOfDate);
					} else {
						error = PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, "IosPostPurchaseRequest Api Error : " + errorCode.ToString() );
					}

					failurePurchasedRequest(error);
				});
		} catch {
			// Reached when building or sending the request throws; the failure delegate runs
			// before the log line.
			var error = PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, "IosPostPurchaseRequest Api Error");
			failurePurchasedRequest(error);

			Log("IosPostPurchaseRequest Api Error");
		}
	}

	private void AndroidPostPurchaseRequest(PurchasedProduct purchasedProduct, System.Action<PurchasedProduct> finishPurchase, System.Action<PurchaseError> failurePurchasedRequest)
	{
		Log("AndroidPostPurchaseRequest start.");
		try {
			// Null signed data or signature become empty strings so the request always carries
			// both keys.
			var sin = purchasedProduct.SignedData ?? string.Empty;
			var sig = purchasedProduct.Signature ?? string.Empty;
			Log("sin:" + sin);
			Log("sig:" + sig);
			var param = new Dictionary<string, object> { { "receipt", sin }, { "signature", sig } };
			ApiRequest.CallIgnoreSystemError<Peldaria.PurchaseGoogleResponse>(param, 
				(response) => {
					var result = new Peldaria.PurchaseGoogleResponse(response);
					Jalvezo.Common.User.Instance.PersonInfo = result.me;
					Log("AndroidPostPurchaseRequest success.");
					finishPurchase(purchasedProduct);
				},
				(errorCode) => {
					Log("AndroidPostPurchaseRequest Api Error: " + errorCode.ToString());
					PurchaseError error;
					// Unlike the iOS path, only MAINTENANCE gets its own error; every other code
					// becomes a generic request failure.
					if(errorCode == Peldaria.ErrorCode.MAINTENANCE) {
						error = PurchaseError.MaintenaceAppServer(purchasedProduct.Id, "AndroidPostPurchaseRequest Maintenace Error");
					}else {
						error = PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, "AndroidPostPurchaseRequest Api Error : " + errorCode.ToString() );
					}

					failurePurchasedRequest(error);
				});
		} catch {
			Log("AndroidPostPurchaseRequest failed.");
			var error = PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, "AndroidPostPurchaseRequest Api Error");
			failurePurchasedRequest(error);
		}
	}
}
