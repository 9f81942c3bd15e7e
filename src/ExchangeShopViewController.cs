/*
 * Drives a swipeable carousel of exchange shops: a banner, the ticket item icon, the event name,
 * the remaining-time text, page dots and the owned ticket count for the shop at CurrentIndex. The
 * caller first calls Initialize, then runs the load items from CreateLoadItems, which fill
 * bannerDict with textures keyed by shop id. Shop list changes arrive through OnUpdateShopList and
 * set exchangeShopList, which every later lookup indexes with CurrentIndex. Arrow buttons and
 * swipes call Slide, which animates the container and swaps the content at mid-slide.
 * canTransition is shared with the list popup and the detail button, and blocks input while a
 * slide or popup is in progress.
 */
using System;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class ExchangeShopViewController : MonoBehaviour, ISwipeReceiver
{
    /// <summary>
    /// 特別引換所のお知らせ文言
    /// </summary>
    [SerializeField]
    UILabel exchangePeriodLabel;

    /// <summary>
    /// 詳細ボタン
    /// </summary>
    [SerializeField]
    ButtonAction eventDetailButton;

    /// <summary>
    /// バナー画像表示
    /// </summary>
    [SerializeField]
    UITexture banner;

    /// <summary>
    /// 交換アイテム画像表示
    /// </summary>
    [SerializeField]
    ItemThumbnailBase exchangeItemSprite;

    /// <summary>
    /// イベント名
    /// </summary>
    [SerializeField]
    UILabel eventNameLabel;

    /// <summary>
    /// 矢印ボタンコンテナ
    /// </summary>
    [SerializeField]
    GameObject arrowButtonContainer;

    /// <summary>
    /// 所持アイテム数
    /// </summary>
    [SerializeField]
    UILabel itemCountLabel;

    /// <summary>
    /// ドットグリッド
    /// </summary>
    [SerializeField]
    UIGrid grid;

    /// <summary>
    /// 特別引換所一覧ボタン
    /// </summary>
    [SerializeField]
    ButtonAction slideRowButton;

    /// <summary>
    /// 吹き出し
    /// </summary>
    [SerializeField]
    Balloon balloon;

    /// <summary>
    /// スライド（左右移動）
    /// </summary>
    [SerializeField]
    GameObject slideContainer;

    /// <summary>
    /// 移動する距離
    /// </summary>
    [SerializeField]
    Vector3 slideDistance;

    /// <summary>
    /// True only when there are at least two shops; UpdateShopInfo sets it, and Slide does nothing
    /// while it is false.
    /// </summary>
    bool needTransition;

    ExchangeShopViewModel viewModel;

    /// <summary>
    /// Used to push the owned ticket count back into the view model after the list changes and
    /// after each slide.
    /// </summary>
    ExchangeShopCommand command;

    // ダウンロード済みの交換所のリスト
    List<ExchangeShop> exchangeShopList;

    // バナー画像
    List<Texture> bannerList;

    // 画像をaddする
    Dictionary<int, Texture> bannerDict;

    // 現在の交換所（配列）のインデックス
    int CurrentIndex;

    /// <summary>
    /// ドットリスト
    /// </summary>
    List<DotView> dotList = new List<DotView>();

    // カルーセルでドットを表示するオブジェクトのパス
    static readonly string CarouselDotPath = "Default/Prefabs/UI/GachaAccessory/Dot";
    public static readonly string ThumbnailSpriteName = "item_";
    static readonly string ShopContentListPopup = "Default/Prefabs/UI/ExchangeShop/ExchangeListPopup";

    /// <summary>
    /// 画面遷移が出来る状態か
    /// </summary>
    bool canTransition = true;

    /// <summary>
    /// スライド遷移時間
    /// </summary>
    static readonly float SlideTransitionTime = 0.2f;

    /// <summary>
    /// Resets CurrentIndex to 0, so the first shop in the list is shown until the user slides.
    /// </summary>
    public void Initialize(ExchangeShopViewModel vm, ExchangeShopCommand command)
    {
        viewModel = vm;
        this.command = command;

        CurrentIndex = 0;
    }

    /// <summary>
    /// 現在開いている必要な交換所リストからローディングアイテムを生成する
    /// </summary>
    public List<ILoadItem> CreateLoadItems(List<ExchangeShop> shops)
    {
        // 初期化
        bannerDict = new Dictionary<int, Texture>();

        // Builds one banner load item per shop; when a load completes, its callback writes the
        // texture into bannerDict under that shop's id.
        var list = new List<ILoadItem>();
        foreach (var i in shops)
        {
            list.Add(LoadItem(i));
        }
        return list;
    }

    /// <summary>
    /// Shows the banner for the current shop, or clears it to null when that shop's texture has not
    /// been loaded into bannerDict.
    /// </summary>
    public void UpdateShopImage()
    {
        banner.mainTexture = bannerDict.ContainsKey(exchangeShopList[CurrentIndex].master.id) ? bannerDict[exchangeShopList[CurrentIndex].master.id] : null;
    }

    /// <summary>
    /// Shows the new value as is, including the view model's starting value of -1 if it is raised.
    /// </summary>
    public void OnUpdateItemCount(object sender, Jackpot.PropertyChangedEventArgs<int> e)
    {
        itemCountLabel.text = e.NewValue.ToString();
    }

    public void OnUpdateShopList(object sender, Jackpot.ListChangedEventArgs<ExchangeShop> e)
    {
        // Other list change kinds are ignored; both Update and Edit refresh the shop info and
        // count, but only Edit rebuilds the dots.
        if (!e.KindIsAnyOf(Jackpot.ListChangedEventKind.Update, Jackpot.ListChangedEventKind.Edit))
        {
            return;
        }

        // The sender is expected to be the bindable shop list; every other method reads this copy
        // through CurrentIndex.
        exchangeShopList = (sender as Jackpot.BindableList<ExchangeShop>).AsList();
        UpdateShopInfo();

        // 所持アイテム数を更新
        command.UpdateItemCount(GetExchangeItemCount());

        // リストが更新されたらドットを再描画
        if (e.KindIsAnyOf(Jackpot.ListChangedEventKind.Edit))
        {
            CreateDot(exchangeShopList.Count);
        }

    }

    // 特別引換所ボタンクリック
    public void OnClickEventRowButton()
    {
        if (!canTransition)
        {
            return;
        }
        // The open callback blocks slides and detail clicks while the list popup is up, and the
        // close callback allows them again.
        GameObject popup = CustomStackPopupManager.Instance.Open(ShopContentListPopup, (GameObject go) =>
            {
                canTransition = false;
                go.GetComponent<ExchangeListPopupView>().OnOpenPopup();
            }, (GameObject go) =>
            {
                canTransition = true;  
            });
        // 特別引換所一覧ポップアップを開く
        popup.GetComponent<ExchangeListPopupView>().Initialize(viewModel, command, exchangeShopList[CurrentIndex]);
    }

    // 詳細ボタンクリック
    public void OnClickEventDetailButton()
    {
        if (!canTransition)
        {
            return;
        }

        // Opens the web page identified by the current shop's webview_id.
        WebViewManager.Instance.Open(
            exchangeShopList[CurrentIndex].master.webview_id,
            null);
    }

    public void OnClickRightSlideButton()
    {
        if (!canTransition)
        {
            return;
        }
        Slide(CurrentIndex + 1);
    }

    public void OnClickLeftSlideButton()
    {
        if (!canTransition)
        {
            return;
        }
        Slide(CurrentIndex - 1);
    }

    /// <summary>
    /// Sets the greeting voice as the balloon's open callback before opening it, so the voice plays
    /// when the balloon opens.
    /// </summary>
    public void StartOpenBalloon()
    {
        balloon.OpenEvent = (GameObject go) =>
        {
            SoundManager.Instance.PostEvent(SoundEvents.Voice.ItemExchangeGirl.PlayGreeting);
        };
        balloon.Open();
    }

    /// <summary>
    /// 左下の戻るボタンではなく、EL_Cancelで戻ってきたときの処理
    /// </summary>
    public void OnClickBackButton()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.Home);
    }

    /// <summary>
    /// A left swipe moves to the next shop and a right swipe to the previous one; other directions
    /// do nothing.
    /// </summary>
    public void OnSwipe(Gesture gesture)
    {
        switch (gesture.swipe)
        {
        case EasyTouch.SwipeDirection.Left:
            OnClickRightSlideButton();
            break;
        case EasyTouch.SwipeDirection.Right:
            OnClickLeftSlideButton();
            break;
        }
    }

    void UpdatePeriod(long unixTime)
    {
        exchangePeriodLabel.text = DateUtil.ToRemainingTimeFormat(unixTime);
    }

    /// <summary>
    /// 交換所画像をダウンロードする
    /// </summary>
    ILoadItem LoadItem(ExchangeShop shop)
    {
        // The callback uses Dictionary.Add, which throws on a repeated key, so each shop id must
        // appear only once in the list given to CreateLoadItems.
        return new QuestMapTextureLoadItem(ResourceFormat.Bundle, shop.master.image, (Texture2D texture) =>
            {
                bannerDict.Add(shop.master.id, texture);
            });
    }

    /// <summary>
    /// 現在開いている交換所の引換アイテム所持数を取得する
    /// 所持していないときは０
    /// </summary>
    int GetExchangeItemCount()
    {
        // Looks up the user's item whose item_m_id matches the current shop's ticket item and
        // returns its amount, or 0 when the user has none.
        var itemId = exchangeShopList[CurrentIndex].master.item_m_id;
        var personItem = User.Instance.Items.Find((PersonItem i) => i.item_m_id == itemId);
        return personItem == null ? 0 : personItem.amount;
    }

    /// <summary>
    /// 現在開いている交換所のお知らせテキストをセットする
    /// </summary>
    void UpdateShopInfo()
    {
        // Arrows are shown only when there is more than one shop to slide to.
        needTransition = exchangeShopList.Count < 2 ? false : true;
        arrowButtonContainer.SetActive(needTransition);

        // The atlas is loaded before the sprite name is set; the sprite name is
        // ThumbnailSpriteName followed by the ticket item's id.
        exchangeItemSprite.LoadAtlas(exchangeShopList[CurrentIndex].master.TicketItemMaster.thumbnail);
        exchangeItemSprite.SetSprite(ThumbnailSpriteName + exchangeShopList[CurrentIndex].master.TicketItemMaster.id);
        eventNameLabel.text = exchangeShopList[CurrentIndex].master.Title;
    }

    /// <summary>
    /// Slides to index next, wrapping at both ends, in two animated steps: the container moves out
    /// toward targetPos, the content is swapped, the container jumps to the opposite side and moves
    /// back to zero.
    /// </summary>
    void Slide(int next)
    {
        if (!needTransition)
        {
            return;
        }
        if (!canTransition)
        {
            return;
        }
        // スライドの決定
        var targetPos = CurrentIndex < next ? -slideDistance : slideDistance;

        // 次の交換所のインデックス
        if (next < 0)
        {
            // Past the first shop wraps to the last one; past the last wraps to the first.
            next = exchangeShopList.Count - 1;
        }
        else if (next > exchangeShopList.Count - 1)
        {
            next = 0;
        }

        // 遷移処理をしている間はタップ不可
        slideRowButton.Enabled = false;
        eventDetailButton.Collider.enabled = false;
        canTransition = false;

        // If the object has been destroyed, the slide stops before any sound or animation starts.
        if (isDestroy)
        {
            return;
        }
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);

        // The callbacks of both moves check isDestroy at the start of the first one, because they
        // can run after this object has been destroyed.
        TransitionManager.Instance.MoveTo(slideContainer, targetPos, SlideTransitionTime, () =>
            {
                if (isDestroy)
                {
                    return;
                }

                CurrentIndex = next;

                // 次の交換所画像に変更
                UpdateShopImage();

                // Putting the container on the opposite side means the new content slides in from
                // the side the old content did not leave by; for example, a right move goes out to
                // -slideDistance and comes back in from +slideDistance.
                slideContainer.transform.localPosition = -targetPos;

                // 右矢印で次の特別引換所の情報を表示する
                UpdateShopInfo();

                TransitionManager.Instance.MoveTo(slideContainer, Vector3.zero, SlideTransitionTime, () =>
                    {
                        // Input is turned back on, and the dots and item count are updated, only
                        // after the slide-in has finished.
                        slideRowButton.Enabled = true;
                        eventDetailButton.Collider.enabled = true;
                        UpdateDotStatus(CurrentIndex);
                        // 所持アイテム数を更新
                        command.UpdateItemCount(GetExchangeItemCount());
                        canTransition = true;
                    });
            });
    }

    /// <summary>
    /// ドットの色を更新する
    /// </summary>
    /// <param name="index">塗りつぶすドットのインデックス</param>
    void UpdateDotStatus(int index)
    {
        // Lights only the dot whose position equals index and switches the others off.
        for (var i = 0; i < dotList.Count; i++)
        {
            dotList[i].Switch = index == i;
        }
    }

    /// <summary>
    /// Rebuilds the dots from scratch: clears the old ones, adds count new dot prefabs under the
    /// grid, lays them out, and then lights the current one.
    /// </summary>
    void CreateDot(int count)
    {
        ClearDot();

        for (int i = 0; i < count; i++)
        {
            GameObject obj = Unity.LoadPrefab(CarouselDotPath);
            dotList.Add(obj.GetComponent<DotView>());

            // 親と置き方を合わせる
            obj.transform.parent = grid.transform;
            // Resets scale and position so each dot takes the grid's layout instead of the
            // prefab's own transform.
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
        }
        grid.Reposition();

        UpdateDotStatus(CurrentIndex);
    }

    void ClearDot()
    {
        // dotList is emptied before the grid children are destroyed, so UpdateDotStatus never
        // touches a dot that is being removed.
        dotList.Clear();
        var children = grid.GetChildList();
        if (children.Count == 0)
        {
            return;
        }
        foreach (var child in children)
        {
            Destroy(child.gameObject);
        }
    }

    void Update()
    {
        // Refreshes the remaining-time text every frame, but only once a list exists and
        // CurrentIndex is within it.
        if (exchangeShopList != null && exchangeShopList.Count > CurrentIndex)
        {
            UpdatePeriod(exchangeShopList[CurrentIndex].master.release_end);
        }
    }

    /// <summary>
    /// Set in OnDestroy and checked by Slide and its animation callbacks.
    /// </summary>
    bool isDestroy;
    void OnDestroy()
    {
        isDestroy = true;
    }
}
