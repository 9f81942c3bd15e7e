/*
 * Drives BillingViewModel.State through loading products, purchasing and receipt refresh.
 * LoadProducts asks the app server for product IDs, passes them to a platform QueryContext, sorts
 * the returned products by the server's amounts and stores them. Purchase runs a PurchaseContext
 * whose overridden callbacks map each outcome to a BillingState. When a receipt needs refreshing,
 * ConfirmRefreshReceipt stores the continue and cancel actions and sets ReceiptOutOfDate, and
 * Refresh or CancelRefresh later runs one of them.
 */
using System;
using System.Collections.Generic;
using Jackpot;
using Jackpot.Billing;
using Peldaria;
using Jalvezo.Common;

/// <summary>
/// 課金用のコマンド実装
/// </summary>
public class BillingCommand : BillingCommandBase {
	private readonly BillingViewModel viewModel;

	public BillingCommand(BillingViewModel viewModel) : base(Jackpot.Logger.Get<BillingCommand>()) {
		this.viewModel = viewModel;
	}

	/// <summary>
	/// リソースから商品一覧を読み込みます
	/// </summary>
	public void LoadProducts() {
		new QueryContext()
			.OnQueryRequest(
				(Action<List<string>> startQuery, Action<QueryError> failureQueryRequest) => {
					GetProductsRequest((List<string> productIds, ErrorCode errorCode) => {
						// メンテチェック
						if (errorCode == ErrorCode.MAINTENANCE) {
							// Maintenance is reported as a maintenance query error, which
							// OnFailure below turns into InMaintenance.
							failureQueryRequest(QueryError.MaintenaceAppServer("server maintenance now."));
							return;
						}

						if (productIds == null) {
							// A null ID list means the server request failed.
							failureQueryRequest(QueryError.FailedOnQueryRequest("Failed to get product Id list."));
							return;
						}

						// 商品情報の取得を開始
						startQuery(productIds);
					});
				})
			.OnSuccess((List<Jackpot.Billing.Product> products) => {

				// 金額の安い順にソートする。恐らくすでにソートされているが一応。
				List<Peldaria.Product> nicos = viewModel.PeldariaProducts;
				// Orders products by the amount of the server product with the same ID, lowest
				// first; amounts 120 and 480 give -360, so the 120 product comes first.
				products.Sort((a, b) => {
					Peldaria.Product x = nicos.Find((c) => c.product_id == a.Id);
					Peldaria.Product y = nicos.Find((c) => c.product_id == b.Id);

					return x.amount - y.amount;
				});

				viewModel.Products = products;
				viewModel.State.Value = BillingState.LoadProductsSuccess;
				Log("LoadProducts success. ");
			})
			.OnFailure((QueryError error) => {
				Log("LoadProducts error: " + error.Message);

				// The errors are checked in this order, and anything not recognised ends as
				// LoadProductsFailed.
				if (error.IsInvalidOperation) {
					viewModel.State.Value = BillingState.LoadProductsFailed;
				} else if (error.IsStillPurchasing) {
					viewModel.State.Value = BillingState.StillPurchasing;
				} else if (error.IsMaintenaceAppServer) {
					viewModel.State.Value = BillingState.InMaintenance;
				} else {
					viewModel.State.Value = BillingState.LoadProductsFailed;
				}
			})
			.Execute();

		viewModel.State.Value = BillingState.Loading;
	}

	/// <summary>
	/// 課金リクエストを実行します
	/// </summary>
	/// <param name="product">購入する商品</param>
	public void Purchase(Jackpot.Billing.Product product) {
		viewModel.State.Value = BillingState.Purchasing;
		viewModel.PurchaseProduct = product;
		// Links the platform product to the server product with the same ID; List.Find returns
		// null if none matches.
		viewModel.PurchasePeldariaProduct = viewModel.PeldariaProducts.Find(x => product.Id == x.product_id);

		new PurchaseContext(product)
			.OnPurchasedRequest(PurchasedRequest) // 購入リクエスト
			.OnSuccessPurchase(SuccessPurchase)
			.OnRefreshReceipt(RefreshReceipt)
			.OnFailurePurchase(FailurePurchase)
			.Execute();
	}

	/// <summary>
	/// トランザクションが完了していないものがないか検索し、あれば完了処理をします
	/// </summary>
	public void FinishPendingTransactions() {}

	protected override void Log(string text) {
		BillingManager.Instance.Log(text);
	}

	/// <summary>
	/// 課金情報リスト契機
	/// PayTransactionManagerService的な意味がある
	/// </summary>
	private void GetProductsRequest(System.Action<List<string>, ErrorCode> callback) {
		List<string> productIds = null;
		ApiRequest.CallIgnoreSystemError<PurchaseProductListResponse>(
			new Dictionary<string, object> {
				{"platform", PlatformType.android}
			}, (response) => {
				PurchaseProductListResponse r = new PurchaseProductListResponse(response);
				r.product_list.Sort((a, b) => a.amount - b.amount);
				// Stored before the IDs are passed on, so the sort in LoadProducts can look up
				// each product's amount.
				viewModel.PeldariaProducts = r.product_list;

				productIds = new List<string>();
				r.product_list.ForEach((product) => {
					productIds.Add(product.product_id);
				});

				// 成功した
				callback(productIds, 0);
			}, (errorCode) => {
				Log("GetProductsRequest Api Error");
				callback(null, errorCode);
			});
	}

	protected override void SuccessPurchase(Jackpot.Billing.Product product) {
		viewModel.State.Value = BillingState.PurchaseSuccess;
		// Refreshes the header after a purchase, before the base handling runs.
		SceneManager.UpdateHeader();
		base.SuccessPurchase(product);
	}

	protected override void FailurePurchase(PurchaseError error) {
		// Each recognised error sets its own state and returns; a failed purchased request other
		// than ReceiptOutOfDate falls through to PurchaseFailed.
		if (error.IsCancelled) {
			viewModel.State.Value = BillingState.PurchaseCancelled;
			return;
		} else if (error.IsBillingNotSupported) {
			viewModel.State.Value = BillingState.BillingNotSupported;
			return;
		} else if (error.IsDeferredOnPlatformPurchase) {
			viewModel.State.Value = BillingState.PurchaseDeferred;
			return;
		} else if (error.IsMaintenanceAppServer) {
			viewModel.State.Value = BillingState.InMaintenance;
			return;
		} else if (error.IsFailedOnPurchasedRequest) {
			Log("IsFailedOnPurchasedRequest. PurchasedResponseKind:" + error.PurchasedResponseKind);

			if (error.PurchasedResponseKind == PurchasedResponseKind.ReceiptOutOfDate) {
				Log("ReceiptOutOfDate");
				viewModel.State.Value = BillingState.ReceiptOutOfDate;
				return;
			}
		} else if (error.IsFailedOnRefreshReceipt) {
			Log("IsFailedOnRefreshReceipt.");
			viewModel.State.Value = BillingState.ReceiptRefreshFailed;
			return;
		}

		viewModel.State.Value = BillingState.PurchaseFailed;
		// Only the fall-through case reaches this resume call.
		DefaultBillingCommand.OnApplication.Resume(); // ダメなら再開
	}

	protected override void RefreshReceipt(PurchasedProduct purchasedProduct, System.Action refreshReceipt,
		System.Action cancelRefreshReceipt) {
		// In the editor, no confirmation is requested and no refresh actions are stored.
		if (!Platform.IsEditor()) {
			Log("Context RefreshReceipt product ID: " + purchasedProduct.Id);
			ConfirmRefreshReceipt(refreshReceipt, cancelRefreshReceipt);
		}
	}

	/// <summary>
	/// レシート更新
	/// </summary>
	public void Refresh() {
		viewModel.State.Value = BillingState.ReceiptRefreshing;
		// Runs the refresh action stored by ConfirmRefreshReceipt.
		HandleRefreshReceipt();
	}

	/// <summary>
	/// レシート更新
	/// </summary>
	public void CancelRefresh() {
		HandleCancelRefreshReceipt();
	}

	protected override void ConfirmRefreshReceipt(System.Action refreshReceipt, System.Action cancelRefreshReceipt) {
		Log("Context ConfirmRefreshReceipt.");

		// These actions are kept until Refresh or CancelRefresh runs one of them; the state set
		// below shows that a choice is pending.
		HandleRefreshReceipt = refreshReceipt;
		HandleCancelRefreshReceipt = cancelRefreshReceipt;
		viewModel.State.Value = BillingState.ReceiptOutOfDate;
	}
}
