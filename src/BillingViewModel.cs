/*
 * Mutable state the billing UI reads and writes: product lists, purchase target and API error code
 * are plain settable properties. State is a bindable BillingState that starts at None and whose
 * instance is created once here.
 */
using System.Collections.Generic;
using Jackpot;
using Jackpot.Billing;

public class BillingViewModel {
    public BillingViewModel() {
        State = new BindableObject<BillingState>(BillingState.None, BindableRules.AllowCallStackChanging);
    }

	public List<Peldaria.Product> PeldariaProducts { get; set; }
    public List<Product> Products { get; set; }
    public Product PurchaseProduct { get; set;}
	public Peldaria.Product PurchasePeldariaProduct { get; set; }
    public BindableObject<BillingState> State { get; private set; }
	public Peldaria.ErrorCode ApiErrorCode { get; set;}
}
