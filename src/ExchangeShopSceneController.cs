/*
 * Runs the exchange shop scene. SceneLoadEvent fetches the shop list; when no shop is open it
 * shows a message and offers a way back to Home, and otherwise it downloads each shop's image and
 * then marks the scene ready to load. OnStart builds the view model and command, binds the view to
 * ShopList and ItemCount, and fills the list from the list response. It then loads the view's
 * images and allows the fade-in once they are loaded and applied.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalvezo.Common;
using Daughters;
using Peldaria;

public class ExchangeShopSceneController : BaseSceneController
{
    [SerializeField]
    private ExchangeShopViewController view;

    private ExchangeShopViewModel viewModel;
    private ExchangeShopCommand command;

    public ExchangeShopSceneController() : base() { }
    #region ISceneController implements

    /// <summary>
    /// シーン遷移前の処理
    /// </summary>
    public static void SceneLoadEvent()
    {
		ApiRequest.Call<ItemExchangeListResponse>(null, (responce) => {
            var res = new ItemExchangeListResponse(responce);

            // For an empty list, one of the popup's actions forces a load of Home. IsReadyLoad is
            // not set on this path.
            if(res.shop_list.Count == 0)
            {
                SystemPopup.Instance.Open(
                    Localizer.Translate(DictionaryKeys.ExchangeShop.ErrorShopNotOpened),
                    () =>
                    {
                        SystemPopup.Instance.Close();
                    },
                    () =>
                    {
                        SceneManager.ForceLoadWithMenuSet(SceneName.Home, null);
                    },
                    null);
                return;
            }

            DownLoadTextures(res.shop_list);
        }, null, false);
    }

    /// <summary>
    /// 交換所の商品画像を取り出す
    /// </summary>    
    private static void DownLoadTextures(List<ExchangeShop> shops)
    {
        // Only finishing the download sets IsReadyLoad; loading into memory happens later in
        // OnStart.
        var loadSeq = LoadSequence.Create(LifeTimeEnum.OnLevelChange, CategoryEnum.QuestMap, true);
        loadSeq.AddLoadItems(CreateLoadItems(shops));
        loadSeq.OnDownloadCompleted = () => {
            SceneManager.IsReadyLoad = true;
        };

        loadSeq.ExecDownload();
    }

    /// <summary>
    /// 交換所の商品欄に表示させたい画像をリストで返す
    /// </summary>
    /// <param name="shops">交換所のリスト</param>
    /// <returns>ILoadItemのリスト</returns>
    private static List<ILoadItem> CreateLoadItems(List<ExchangeShop> shops) {
        var loadItems = new List<ILoadItem>();
        foreach(var shop in shops) {
            loadItems.Add(LoadItem(shop));
        }
        return loadItems;
    }

    private static ILoadItem LoadItem(ExchangeShop shop) {
        // One bundle texture per shop, taken from master.image.
        return new QuestMapTextureLoadItem(ResourceFormat.Bundle, shop.master.image, null, null);
    }

    protected override void OnAwake()
    {
        IsShowHeader = false;
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayHome);
    }

    protected override void OnStart()
    {
        var res = ApiResponseHelper.GetResponseInstance<ItemExchangeListResponse>(false);

        viewModel = new ExchangeShopViewModel();
        command = new ExchangeShopCommand(viewModel);

        view.Initialize(viewModel, command);

        // Bound before UpdateShopList fills the list, so that edit reaches the view.
        viewModel.ShopList.Bind(view.OnUpdateShopList);
        viewModel.ItemCount.Bind(view.OnUpdateItemCount);

        command.UpdateShopList(res.shop_list);

        var loadItems = view.CreateLoadItems(res.shop_list);
        var loadSeq = LoadSequence.Create(LifeTimeEnum.OnLevelChange, CategoryEnum.QuestDeparture, true);
        loadSeq.AddLoadItems(loadItems);
        // The fade-in waits until the images are loaded and the shop image has been updated.
        loadSeq.OnLoadFinished = () => {
            view.UpdateShopImage();
            SceneManager.IsReadyFadeIn = true;
        };
        loadSeq.ExecLoad();
    }

    protected override void OnEndFade()
    {
        view.StartOpenBalloon();
    }

    protected override void OnEscape()
    {
        // Back input returns to the Home scene.
        SceneManager.GotoSceneWithMenuSetAsync(SceneName.Home, null);
    }
    #endregion ISceneController implements
}
