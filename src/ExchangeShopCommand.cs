/*
 * Sends exchange requests to the server and writes the results into the shared
 * ExchangeShopViewModel, whose bound views then redraw. An item exchange updates the open shop,
 * its entry in the shop list and the user's items, then shows a result popup before running the
 * caller's callback. A character exchange deducts the ticket cost locally, stores the received
 * character and moves to the job tree scene. Both requests share one error table, which shows a
 * message and reloads the exchange shop scene.
 */
using System;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;

public class ExchangeShopCommand
{
    private ExchangeShopViewModel viewModel;

    public ExchangeShopCommand(ExchangeShopViewModel vm)
    {
        viewModel = vm;
    }

    /// <summary>
    /// 交換所へのリクエスト
    /// </summary>
    /// <param name="shop">交換所</param>
    /// <param name="content">交換対象</param>
    /// <param name="amount">買う量</param>
    /// <param name="callback">交換後に行うアクション</param>
    public void RequestExchangeItem(ItemExchangeShopMaster shop, ExchangeContent content, int amount, Action callback)
    {
        var param = new Dictionary<string, object>{
            {"target_id", content.master.id},
            {"amount", amount}
        };

        ApiRequest.Call<ItemExchangeResponse>(param, (response) =>
        {
            var res = new ItemExchangeResponse(response);

            // OpenShop is set first, which triggers the list popup's re-sort; then the matching
            // slot in ShopList is replaced.
            UpdateShopContents(res.shop);
            UpdateShop(res.shop);
            
            // The whole item list is replaced from the response and the ticket count is read back
            // from it, so a ticket that is gone reads as 0.
            User.Instance.Items = res.items;
            var ticket = User.Instance.Items.Find(i => i.item_m_id == shop.item_m_id);
            var itemCount = ticket == null ? 0 : ticket.amount;
            UpdateItemCount(itemCount);

            // Both the popup's close action and its OK button close the top two popups before
            // running the callback. The message shows ContentAmount times amount; for example, 10
            // per exchange with amount 3 shows 30.
            CustomStackPopupManager.Instance.OpenCommonPopup(null, null, () =>
            {                
                CustomStackPopupManager.Instance.Close();
                CustomStackPopupManager.Instance.Close();

                if(callback != null) callback();
            }).Initialize(
                Localizer.Translate(DictionaryKeys.ExchangeShop.ItemExchanged, content.master.content.Title, content.master.content.ContentAmount * amount),
                new PopupButton(
                    Localizer.Translate(DictionaryKeys.Common.Ok),
                    () => {
                        CustomStackPopupManager.Instance.Close();
                        CustomStackPopupManager.Instance.Close();

                        if(callback != null) callback();
                    }
                )
            );
        }, ErrorAction(), false);
    }

    /// <summary>
    /// キャラクター交換のリクエスト
    /// </summary>
    /// <param name="shop">交換所</param>
    /// <param name="content">交換対象</param>
    public void RequestGetNewCharacter(ItemExchangeShopMaster shop, ExchangeContent content)
    {
        var param = new Dictionary<string, object>{
            {"target_id", content.master.id}
        };
        
        ApiRequest.Call<ItemExchangeJobTreeResponse>(param, (response) => {
            var ticket = User.Instance.Items.Find(i => i.item_m_id == shop.item_m_id);
            
            // Cost is deducted on the client from the shared item list instead of being read from
            // the response. A ticket that reaches exactly 0 is removed from the list.
            ticket.amount -= content.master.require_count;
            if(ticket.amount == 0) User.Instance.Items.Remove(ticket);

            var res = new ItemExchangeJobTreeResponse(response);
            // A character with the same master id is replaced in place; otherwise the character is
            // appended.
            var existChara = User.Instance.Characters.FindIndex(c => c.character_m_id == res.character.character_m_id);

            if(existChara != -1)
            {
                User.Instance.Characters[existChara] = res.character;
            }
            else
            {
                User.Instance.Characters.Add(res.character);
            }
            
            CustomStackPopupManager.Instance.CloseAll();
            // Every popup is closed before the job tree scene opens with the new character's stack
            // id and the job id from ExtraParameter.
            SceneManager.GotoSceneWithMenuSet(SceneName.JobTree, JobTreeSceneController.CreateParams(res.character.stack_id, content.master.content.ExtraParameter, 0));
        }, ErrorAction(), false);
    }

    public void UpdateItemCount(int count)
    {
        viewModel.ItemCount.Value = count;
    }

    public void UpdateShopList(List<ExchangeShop> shops)
    {
        viewModel.ShopList.Edit(shops);
    }

    public void UpdateShopContents(ExchangeShop contents)
    {
        viewModel.OpenShop.Value = contents;
    }

    public void UpdateShop(ExchangeShop shop)
    {
        // The shop is located in ShopList by master id and assigned at that index.
        viewModel.ShopList[viewModel.ShopList.AsList().FindIndex(s => s.master.id == shop.master.id)] = shop;
    }

    /// <summary>
    /// 交換所を利用できなかった場合に実行するアクションを返す
    /// </summary>
    /// <returns>エラーコードごとのアクションのDict</returns>
    private Dictionary<ErrorCode, Action> ErrorAction()
    {
        // A new table is built on each call, and only these four error codes get a handler here.
        return new Dictionary<ErrorCode, Action>
        {
            {ErrorCode.EXCHANGE_SHOP_IS_CLOSED, () => OnErrorAction(DictionaryKeys.ExchangeShop.ErrorShopClose)},
            {ErrorCode.INVALID_EXCHANGE_TARGET, () => OnErrorAction(DictionaryKeys.ExchangeShop.ErrorInvalidTarget)},
            {ErrorCode.EXCHANGE_LIMIT_REACHED, () => OnErrorAction(DictionaryKeys.ExchangeShop.ErrorExchangeLimit)},
            {ErrorCode.OTHER_EXCHANGE_REQUIRED, () => OnErrorAction(DictionaryKeys.ExchangeShop.ErrorOtherExchange)}
        };
    }

    /// <summary>
    /// エラー発生時は交換所のトップへ戻す
    /// </summary>
    /// <param name="key">エラーテキストのキー</param>
    private void OnErrorAction(string key)
    {
        // The popup's OK button closes every popup and reloads the exchange shop scene, which
        // drops the shop state held on screen.
        CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(
        Localizer.Translate(key),
        new PopupButton(
            Localizer.Translate(DictionaryKeys.Common.Ok),
            () => {
                CustomStackPopupManager.Instance.CloseAll();
                SceneManager.GotoSceneWithMenuSet(SceneName.ExchangeShop, null);
            }));
    }	
}
