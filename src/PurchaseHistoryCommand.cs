/*
 * Fetches 90 days of stone history, writes the three balance totals, splits each entry that mixes
 * free and paid stones into two rows, sorts all rows newest first, replaces the bound list and
 * then forces a notification on every bindable.
 */
using Peldaria;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using System;

public class PurchaseHistoryCommand
{
	private PurchaseHistoryViewModel viewModel;

	public PurchaseHistoryCommand(PurchaseHistoryViewModel viewModel)
	{
		this.viewModel = viewModel;
	}

	/// <summary>
	/// ポップアップを閉じます
	/// </summary>
	public void ClosePopup()
	{
		CustomStackPopupManager.Instance.Close();
	}
		
	/// <summary>
	/// 購入履歴を取得します
	/// </summary>
	public void FetchPurchaseHistory()
	{        
		// Asks the server for the last 90 days of history.
		var param = new Dictionary<string, object>
		{
			{"days_ago", 90},
		};

		ApiRequest.Call<ShopStoneHistoryResponse>(param, response => {
			var res = new ShopStoneHistoryResponse(response);

			// 合計所持石数
			int all_stone = res.free_stone + res.purchased_stone;              

			viewModel.TotalMoney.Value = all_stone;
			viewModel.FreeMoney.Value = res.free_stone;
			viewModel.PurchasedMoney.Value = res.purchased_stone; 
		
			// 履歴リスト
			List<StoneHistory> historyList = new List<StoneHistory>();
			// For example, an entry with free 5 and apple 10 becomes a copied row with free 0 and
			// apple 10, added first, plus the original row changed to free 5 and apple 0; both
			// rows keep the same id and created_at.
			res.history.ForEach(item =>
			{                        
				// 無償石と有償石が両方含まれている履歴を分割し
				// 無償石と有償石で別々の金額表記にする
				if(item.free_stone > 0 &&
					(item.apple_stone > 0 || item.google_stone > 0))
				{
					// 有償石分
					var applehistory = new StoneHistory();
					applehistory.id = item.id;
					applehistory.type = item.type;
					applehistory.platform = item.platform;
					applehistory.free_stone = 0;
					applehistory.apple_stone = item.apple_stone;
					applehistory.google_stone = item.google_stone;
					applehistory.name_id = item.name_id;
					applehistory.created_at = item.created_at;

					// 元々の履歴は有償石を0にして無償石だけの別物とする
					item.apple_stone = 0;
					item.google_stone = 0;

					historyList.Add(applehistory);                                                
				}

				historyList.Add(item);
			});

			// 日時の新しい順に並び変える
			var list = from a in historyList
				orderby new Jackpot.Tuple<long, int, int>(a.created_at, a.google_stone, a.apple_stone) descending
				select a;

			// The rows are ordered by created_at descending, with ties broken by google and then
			// apple stones descending, so a split pair lists its paid row before its free row.
			viewModel.HistoryList.Edit(list.ToList());

			// Runs after Edit, so the controller's Edit handler has already redrawn the list
			// before the totals and the list are forced to notify again.
			ForceUpdateViewModel();
		});              
	}

	/// <summary>
	/// ビューモデルの強制更新
	/// </summary>
	private void ForceUpdateViewModel()
	{
		viewModel.TotalMoney.ForceUpdate();
		viewModel.FreeMoney.ForceUpdate();
		viewModel.PurchasedMoney.ForceUpdate();
		viewModel.HistoryList.ForceUpdate();
	}
}
