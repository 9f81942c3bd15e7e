/*
 * Bindable state for the purchase history popup: three stone totals and the history list, all
 * created empty, filled by PurchaseHistoryCommand and observed by PurchaseHistoryController.
 */
using Peldaria;
using Jackpot;
public class PurchaseHistoryViewModel
{    
	public BindableObject<int> TotalMoney;
    public BindableObject<int> PurchasedMoney;
	public BindableObject<int> FreeMoney;

	public BindableList<Peldaria.StoneHistory> HistoryList;

	public PurchaseHistoryViewModel()
	{
		TotalMoney = new BindableObject<int>();
		PurchasedMoney = new BindableObject<int>();
		FreeMoney = new BindableObject<int>();
		HistoryList = new BindableList<StoneHistory>();
	}        
}
