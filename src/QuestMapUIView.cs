/*
 * Holds the quest map's 2D overlay: drawer menu, difficulty switch, present box, special-event
 * button, stage popup, offer area and banners. Init sets them up from the area response and passes
 * onLoadFinish on to the banner controller. ClosedUI handles the back action by closing the
 * topmost open panel. The button handlers change scene or open the announcement web view. The
 * special area kind given to InitSpecialButton is kept so the world-map button can pass it on.
 */
using System;
using UnityEngine;
using Jalvezo.Common;
using Daughters;
using Peldaria;

public class QuestMapUIView : MonoBehaviour
{
	/// <summary>
	/// クエスト下部のメニューバー
	/// </summary>
	[SerializeField]
	QuestMapDrawerMenuView drawerView;

	/// <summary>
	/// 難易度切り替えView
	/// </summary>
	[SerializeField]
	DifficultyController difficultyView;

	/// <summary>
	/// プレゼントボックスView
	/// </summary>
	[SerializeField]
	PresentBoxIconView presentBox;

	/// <summary>
	/// 特殊マップボタンView
	/// </summary>
	[SerializeField]
	SpecialEventButtonView specialButton;

    /// <summary>
    /// ステージ選択時の下部ポップアップ
    /// </summary>
    [SerializeField]
    QuestStageBottomPopupView bottomPopup;

	/// <summary>
	/// クエストオファーエリア
	/// </summary>
	[SerializeField]
	OfferAreaListView offerArea;

	[SerializeField]
	QuestMapBannerController bannerController;

    public QuestStageBottomPopupView BottomPopup
    {
	   get { return bottomPopup; }
    }

    /// <summary>
    /// Stays normal until InitSpecialButton is called, and is passed on when going to the world
    /// map.
    /// </summary>
    private SpecialAreaKind specialAreaKind = SpecialAreaKind.normal;

    /// <summary>
    /// 初期化処理. View生成時にコントローラから呼ばれる
    /// </summary>
    public void Init(QuestAreaResponse response, QuestMapSceneController.QuestMapOfferSceneParam offerAreaParam, Action onLoadFinish)
    {
        this.bottomPopup.Initialize( null );

        //プレゼントボックス初期化
        this.InitPresentBox(response.present_count);

        //難易度切り替え
        this.difficultyView.Init(response.difficulty_progresses);

		//下部のメニューバー初期化
		this.drawerView.Initialize();

		//10章突破した後のオファー画面オープン
		SetOfferAreaView(offerAreaParam);

		// infomation
		bannerController.Init(response.informations , onLoadFinish);
	}

	/// <summary>
	/// プレゼントボックスの初期化
	/// </summary>
    public void InitPresentBox(int presentCount)
    {
        this.presentBox.Init(presentCount);
    }

    /// <summary>
    /// 特殊エリアボタンの初期化
    /// </summary>
    public void InitSpecialButton(SpecialAreaKind specialAreaKind)
    {
        this.specialAreaKind = specialAreaKind;
        this.specialButton.Init(specialAreaKind);
    }

	/// <summary>
	/// 戻る処理. 下段メニューが開かれてたり、通常ポップアップが開かれているならどちらかを最初に閉じる
	/// </summary>
	public bool ClosedUI()
	{
		//Offer画面表示の場合はUI閉じる
		if (offerArea.isActiveAndEnabled) {
			// Panels are checked in a fixed priority: the offer area, then the stage popup, then
			// the drawer. Only the first open one is closed per back press.
			offerArea.OnBackBtn();
			return true;
		}

		//戻るボタンで下部のステージポップアップが閉じる
		if(this.bottomPopup.IsOpen)
		{
			this.bottomPopup.OnCloseBtn();
			return true;
		}

		//戻るボタンでメニューバーが閉じる
		if (this.drawerView.IsOpend) 
		{
			this.drawerView.OnDrawerClick();
			return true;
		}

		// False means nothing was open, so the caller is left to handle the back action itself.
		return false;
	}

    /// <summary>
    /// 特殊ボタンをクリックした時の処理
    /// </summary>
    public void OnSpecialButtonClick()
    {
        //特殊エリアマップへ遷移
        SceneManager.GotoSceneWithMenuSet(SceneName.SpecialQuestMap, null);
    }

	/// <summary>
	/// 運営ボタンをクリックした時の処理
	/// </summary>
	public void OnNewsButtonClick()
	{
		//運営ボタンのWebView表示
		WebViewManager.Instance.OpenAnnounce();
	}

	/// <summary>
	/// ワールドマップへのボタンをクリックした時の処理
	/// </summary>
	public void OnWorldButtonClick()
	{
		// Carries the stored special area kind into the world-map scene.
		var param = new WorldMapSceneController.WorldMapSceneParams(specialAreaKind);
		SceneManager.GotoSceneWithMenuSetAsync(SceneName.WorldMap, param);
	}

	/// <summary>
	///  10章突破直後は、クエストマップ表示時にオファー画面をオープン
	/// </summary>
	private void SetOfferAreaView(QuestMapSceneController.QuestMapOfferSceneParam offerAreaParam)
	{
		// A null parameter means no offer screen is opened. A special difficulty opens the offer
		// view in its special form.
		if (offerAreaParam != null) {
			var isSpecial = offerAreaParam.Difficulty == DifficultyCode.special;
			//SEはなしでオファー画面オープン
			drawerView.OpenOfferAreaView(isSpecial);
		}
	}
}
