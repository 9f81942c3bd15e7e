/*
 * Describes why billing operations failed. PurchaseError records the step where a purchase went
 * wrong, and QueryError records the cause of a failed product listing. Each keeps its step or
 * cause in a private enum, set only through named static factories and read through one Is…
 * property per value. PurchaseContext builds the PurchaseErrors it passes to failure handlers, and
 * QueryContext builds the QueryErrors. A verdict from the game's server (PurchasedResponseKind)
 * travels only on purchased-request errors.
 */
namespace Jackpot.Billing
{
	/// <summary>
	/// A flat list of billing error kinds, kept apart from PurchaseError and QueryError, which each
	/// hold their own private enum.
	/// </summary>
	public enum BillingErrorType
	{
		None,
		BillingNotSupported,
		InMaintenance,
		LoadProductsFailed,
		PurchaseCancelled,
		PurchaseDeferred,
		PurchaseFailed,
		ReceiptRefreshFailed,
		StillPurchasing,
	}

	/// <summary>
	/// What the game's server said about a purchase it checked.
	/// </summary>
	public enum PurchasedResponseKind
	{
		None,
		/// <summary>
		/// When a purchased-request error carries this kind and a refresh handler exists,
		/// PurchaseContext offers one receipt refresh; any other kind fails the purchase as given.
		/// </summary>
		ReceiptOutOfDate,
	}

	/// <summary>
	/// Why a purchase failed, and at which step.
	/// </summary>
	public class PurchaseError
	{
		/// <summary>
		/// Private, so callers learn the step only through the Is… properties below; ToString
		/// prints its name.
		/// </summary>
		private enum Step
		{
			BillingNotSupported,
			PrePurchase,
			PlatformPurchase,
			Cancelled,
			DeferredOnPlatformPurchase,
			FailedOnPlatformFinishPurchase,
			PurchasedRequest,
			RefreshReceipt,
			MaintenanceAppServer,
		}

		/// <summary>
		/// Fixed at construction. Each step has exactly one Is… property, so exactly one of them is
		/// true for any instance.
		/// </summary>
		private readonly Step step;

		/// <summary>
		/// Private, so errors are built only through the factories. All of them pass kind None
		/// except FailedOnPurchasedRequest.
		/// </summary>
		private PurchaseError(Step step, string productId, string message, PurchasedResponseKind kind)
		{
			this.step = step;
			ProductId = productId;
			Message = message;
			PurchasedResponseKind = kind;
		}

		public string ProductId { get; private set; }

		public string Message { get; private set; }

		/// <summary>
		/// None for every step except PurchasedRequest, where the game's check handler may pass a
		/// kind.
		/// </summary>
		public PurchasedResponseKind PurchasedResponseKind { get; private set; }

		public bool IsBillingNotSupported { get { return step == Step.BillingNotSupported; } }
		public bool IsFailedOnPrePurchase { get { return step == Step.PrePurchase; } }
		public bool IsFailedOnPlatformPurchase { get { return step == Step.PlatformPurchase; } }
		public bool IsCancelled { get { return step == Step.Cancelled; } }
		public bool IsDeferredOnPlatformPurchase { get { return step == Step.DeferredOnPlatformPurchase; } }
		public bool IsFailedOnPlatformFinishPurchase { get { return step == Step.FailedOnPlatformFinishPurchase; } }
		public bool IsFailedOnPurchasedRequest { get { return step == Step.PurchasedRequest; } }
		public bool IsFailedOnRefreshReceipt { get { return step == Step.RefreshReceipt; } }
		public bool IsMaintenanceAppServer { get { return step == Step.MaintenanceAppServer; } }

		public static PurchaseError BillingNotSupported(string productId, string message)
		{
			return new PurchaseError(Step.BillingNotSupported, productId, message, PurchasedResponseKind.None);
		}

		public static PurchaseError FailedOnPrePurchase(string productId, string message)
		{
			return new PurchaseError(Step.PrePurchase, productId, message, PurchasedResponseKind.None);
		}

		public static PurchaseError FailedOnPlatformPurchase(string productId, string message)
		{
			return new PurchaseError(Step.PlatformPurchase, productId, message, PurchasedResponseKind.None);
		}

		/// <summary>
		/// PurchaseContext also uses this when the player declines a receipt refresh, so it does
		/// not only mean a cancel at the store.
		/// </summary>
		public static PurchaseError Cancelled(string productId, string message)
		{
			return new PurchaseError(Step.Cancelled, productId, message, PurchasedResponseKind.None);
		}

		/// <summary>
		/// The game's purchased-request handler passes ReceiptOutOfDate here to make
		/// PurchaseContext try a receipt refresh; with the default None the purchase fails at once.
		/// </summary>
		public static PurchaseError FailedOnPurchasedRequest(string productId, string message, PurchasedResponseKind kind = PurchasedResponseKind.None)
		{
			return new PurchaseError(Step.PurchasedRequest, productId, message, kind);
		}

		/// <summary>
		/// PurchaseContext builds this when the receipt is reported out of date again after one
		/// refresh has already been accepted.
		/// </summary>
		public static PurchaseError FailedOnRefreshReceipt(string productId, string message)
		{
			return new PurchaseError(Step.RefreshReceipt, productId, message, PurchasedResponseKind.None);
		}

		public static PurchaseError MaintenaceAppServer(string productId, string message)
		{
			return new PurchaseError(Step.MaintenanceAppServer, productId, message, PurchasedResponseKind.None);
		}

		public override string ToString()
		{
			// Step name, then product id, then message, e.g. "[PurchaseError: PrePurchase item1:
			// timeout]".
			return string.Format("[PurchaseError: {0} {1}: {2}]", step, ProductId, Message);
		}
	}

	/// <summary>
	/// Why listing the products failed.
	/// </summary>
	public class QueryError
	{
		private enum Cause
		{
			InvalidOperation,
			StillPurchasing,
			QueryRequest,
			PlatformQuery,
			MaintenaceAppServer,
		}

		/// <summary>
		/// Fixed at construction; exactly one Is… property below is true for any instance.
		/// </summary>
		private readonly Cause cause;

		private QueryError(Cause cause, string message)
		{
			this.cause = cause;
			Message = message;
		}

		public string Message { get; private set; }

		/// <summary>Billing is not ready (not initialized or not supported).</summary>
		public bool IsInvalidOperation { get { return cause == Cause.InvalidOperation; } }
		/// <summary>
		/// QueryContext uses this when BillingService.IsPurchasing is true, checking it before
		/// asking for product ids.
		/// </summary>
		public bool IsStillPurchasing { get { return cause == Cause.StillPurchasing; } }
		/// <summary>
		/// QueryContext never builds this cause itself. The game's query handler receives the
		/// failure callback and may pass one.
		/// </summary>
		public bool IsFailedOnQueryRequest { get { return cause == Cause.QueryRequest; } }
		/// <summary>
		/// Built when the store's product listing reports failure; Message is the store's own text.
		/// </summary>
		public bool IsFailedOnPlatformQuery { get { return cause == Cause.PlatformQuery; } }
		public bool IsMaintenaceAppServer { get { return cause == Cause.MaintenaceAppServer; } }

		/// <summary>
		/// QueryContext uses this when the store is unavailable or no query handler was set.
		/// </summary>
		public static QueryError InvalidOperation(string message)
		{
			return new QueryError(Cause.InvalidOperation, message);
		}

		public static QueryError StillPurchasing(string message)
		{
			return new QueryError(Cause.StillPurchasing, message);
		}

		public static QueryError FailedOnQueryRequest(string message)
		{
			return new QueryError(Cause.QueryRequest, message);
		}

		public static QueryError FailedOnPlatformQuery(string message)
		{
			return new QueryError(Cause.PlatformQuery, message);
		}

		public static QueryError MaintenaceAppServer(string message)
		{
			return new QueryError(Cause.MaintenaceAppServer, message);
		}

		public override string ToString()
		{
			// e.g. "[QueryError: StillPurchasing: a purchase is still open]".
			return string.Format("[QueryError: {0}: {1}]", cause, Message);
		}
	}
}
