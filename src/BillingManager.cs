/*
 * Coordinates in-app billing: LoadProducts and Purchase store one result callback, open the
 * loading view, and hand the work to a BillingCommand that shares a BillingViewModel. Results come
 * back only through the view model's State binding, where OnStateChanged maps the new state to a
 * BillingErrorType, closes the loading view and calls the stored callback with the view model's
 * product and purchase data. A receipt-out-of-date state shows a confirmation popup instead, and
 * the popup's answer leads to a later state that carries the result. Only one callback is kept, so
 * a second call before the first finishes replaces it.
 */
using System;
using Jalvezo.Common;
using Jackpot.Billing;
using Peldaria;
using static Jalvezo.Common.DictionaryKeys;
using Jackpot;

public class BillingManager
{
    /// <summary>
    /// Lazily created on the first read of Instance.
    /// </summary>
    static BillingManager instance;
    /// <summary>
    /// Close action set by OpenLoadingView and cleared after it runs, so each open is closed at
    /// most once.
    /// </summary>
    Action asyncObserverFinishCallback;
    
    readonly BillingViewModel viewModel;
    readonly BillingCommand command;
    /// <summary>
    /// Callback of the most recent LoadProducts or Purchase call only.
    /// </summary>
    Action<BillingResult> resultCallback;

    Jackpot.ILogger logger;

    BillingManager ()
    {
        viewModel = new BillingViewModel ();
        command = new BillingCommand (viewModel);
        // This binding delivers every asynchronous result; without it no caller is ever called
        // back.
        viewModel.State.Bind (OnStateChanged);
        logger = Jackpot.Logger.Get ("BIL");
    }

    public static BillingManager Instance {
        get {
            if (instance == null) {
                instance = new BillingManager ();
            }
            return instance;
        }
    }

    public BillingState State {
        get {
            return viewModel.State.Value;
        }
    }

    public Action<string> DebugLogCallback { get; set; }

    public void Resume ()
    {
        DefaultBillingCommand.OnApplication.Resume ();
    }

    public void LoadProducts (Action<BillingResult> callback = null)
    {
        resultCallback = callback;
        
        OpenLoadingView ();

        command.LoadProducts ();
    }

    public void Purchase (Jackpot.Billing.Product product, Action<BillingResult> callback = null)
    {
        resultCallback = callback;
        
        // Early failures return before OpenLoadingView, so there is no loading view to close, and
        // the callback is called directly rather than through a state change.
        if (!BillingService.Instance.IsBillingSupported ()) {
            if (callback != null) {
                callback (new BillingResult (BillingErrorType.BillingNotSupported));
            }
            return;
        }

        if (product == null) {
            if (callback != null) {
                callback (new BillingResult (BillingErrorType.PurchaseFailed));
            }
            return;
        }

        OpenLoadingView ();
        
        command.Purchase (product);
    }

    public void Log (string text)
    {
        if (DebugLogCallback != null) {
            DebugLogCallback (text);
        }

        logger.Debug (text);
    }

    public void FinishPendingTransaction ()
    {
        command.FinishPendingTransactions ();
    }

    /// <summary>
    /// Only the failure states pass viewModel.ApiErrorCode; the other states get the default error
    /// code.
    /// </summary>
    void ExecCallback (BillingErrorType error, Peldaria.ErrorCode errorCode = default (Peldaria.ErrorCode))
    {
        Log (error.ToString ());

        // Runs before the null check, so the loading view closes even when no callback was given.
        FinishAsyncObserverForLoading ();
        
        if (resultCallback == null) {
            return;
        }

        resultCallback (new BillingResult (viewModel.Products, viewModel.PeldariaProducts, viewModel.PurchaseProduct, viewModel.PurchasePeldariaProduct, error, errorCode));
    }

    void OnStateChanged (object sender, Jackpot.PropertyChangedEventArgs<BillingState> e)
    {
        Log ("State Changed: " + viewModel.State.Value);

        // A state with no case here gives no callback and leaves the loading view open.
        switch (e.NewValue) {

        case BillingState.LoadProductsSuccess:
        case BillingState.PurchaseSuccess:
            ExecCallback (BillingErrorType.None);
            break;

        case BillingState.BillingNotSupported:
            ExecCallback (BillingErrorType.BillingNotSupported);
            break;

        case BillingState.InMaintenance:
            ExecCallback (BillingErrorType.InMaintenance);
            break;
            
        case BillingState.PurchaseDeferred:
            ExecCallback (BillingErrorType.PurchaseDeferred);
            break;

        case BillingState.PurchaseCancelled:
            ExecCallback (BillingErrorType.PurchaseCancelled);
            break;

        case BillingState.StillPurchasing:
            ExecCallback (BillingErrorType.StillPurchasing);
            break;
            
        case BillingState.PurchaseFailed:
            ExecCallback (BillingErrorType.PurchaseFailed, viewModel.ApiErrorCode);
            break;

        case BillingState.LoadProductsFailed:
            ExecCallback (BillingErrorType.LoadProductsFailed, viewModel.ApiErrorCode);
            break;

        case BillingState.ReceiptOutOfDate:
            // The stored callback is kept, so the outcome of Refresh or CancelRefresh reaches it
            // through a later state change.
            FinishAsyncObserverForLoading ();

            Log ("BillingManager: ConfirmReceiptRefresh");
            
            CustomStackPopupManager.Instance.OpenCommonPopup ().Initialize (
                Localizer.Translate (StoneShop.ConfirmReceiptRefresh),
                new PopupButton (Common.No, delegate {
                     CustomStackPopupManager.Instance.Close ();

                     // Reopened so that the state change that follows has a loading view to close.
                     OpenLoadingView ();
                     
                     command.CancelRefresh ();
                }),
                new PopupButton (Common.Yes, delegate {
                    CustomStackPopupManager.Instance.Close ();

                    OpenLoadingView ();
                    
                    command.Refresh ();
                }));
            break;

        case BillingState.ReceiptRefreshFailed:
            ExecCallback (BillingErrorType.ReceiptRefreshFailed, viewModel.ApiErrorCode);
            break;
        }
    }

    void OpenLoadingView ()
    {
        LoadingView.Instance.Open ();

        asyncObserverFinishCallback = LoadingView.Instance.Close;
    }

    void FinishAsyncObserverForLoading ()
    {
        if (asyncObserverFinishCallback != null) {
            asyncObserverFinishCallback ();
            asyncObserverFinishCallback = null;
        }
    }
}
