/*
 * Builds the 3D quest map for the current area. Init picks the earliest unachieved border for the
 * current area and difficulty, then instantiates the area's stage prefab and sea background. It
 * initializes the stage buttons and character movement with the camera, and creates the unlock
 * effect. It then queues the party leader model and the area background for loading. When loading
 * finishes, the camera is placed, the character is shown, IsSetup becomes true and onLoadFinish
 * runs. FocusToNextBorder later pans to that border, shows its description popup and pans back, at
 * most once per border geo tag.
 */
using Daughters;
using Peldaria;
using Jalvezo.Common;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine;
using Jalvezo.Utils;

public class QuestMapView : MonoBehaviour
{
	/** キャラクターモデル読み込みのためのプレハブ **/
	[SerializeField]
	GameObject charaModel;

	/** キャラクターエフェクトのプレハブ **/
	[SerializeField]
	GameObject charaEffect;

	/** キャラクターのステージ移動処理 **/
	[SerializeField]
	CharacterStageMove characterStageMove;

	/** ステージのPrefab生成のための親GameObject **/
	[SerializeField]
	GameObject stagesContainer;

	/** 背景生成のための親GameObject **/
	[SerializeField]
	GameObject bgContainer;

	/** ステージ選択を行うカメラ **/
	[SerializeField]
	QuestMapCameraController camera;

	/** ステージボタン群のController **/
	QuestMapStagesController stagesController;

	/** ステージを選択した時のポップアップ **/
	Jalvezo.Common.QuestStageBottomPopupView bottomPopup;

	/** タッチ抑制用のマスク **/
	GameObject mask;

	/** ステージアンロック演出 **/
	UnlockStageEffect unlockEffect;

	/** ステージボタン群のController **/
	public QuestMapStagesController StagesController
	{
		get { return stagesController; }
	}

	/** 初期化ロード時生成されたキャラクター **/
	public GameObject LoadCharaModel { get; private set; }

	/** 初回の初期化が済んでから true **/
	public bool IsSetup { get; private set; }

	/** ステージアンロック演出 **/
	public UnlockStageEffect UnlockEffect
	{
		get { return unlockEffect; }
	}

	/** クエストエリア情報 **/
	QuestAreaResponse questArea;

    /// <summary>
    /// 現在の進行度のボーダー情報
    /// </summary>
    QuestStageBorder currentBorder;

	/** ステージプレハブへのパスの定形文 **/
	static readonly string StagesPrefabPrefix = "Default/Prefabs/UI/QuestMap/Stages/Area";

	/** 背景へのパスの定形文 **/
	static readonly string SeaTexture = "Default/Prefabs/Common/Sea";
	static readonly Vector3 BackgroundTexturePosition = new Vector3(0, 256, 46);

	/** シングルマップのPrefabのパスの定形文 **/
	static readonly string SingleMapPath = "Default/Prefabs/UI/QuestMap/SingleMap";

	/** ベースとなるステージPrefabから依存するオブジェクトを組み合わせて初期化ロードを開始 **/
	public void Init(QuestAreaResponse questArea, List<QuestStageBorder> borders, Jalvezo.Common.QuestStageBottomPopupView bottomPopup, GameObject mask, AreaAndMissionClearBonusEffectController bonusController, SpecialAreaKind specialAreaKind, Action onLoadFinish)
	{
		//引数
		this.questArea = questArea;
		this.bottomPopup = bottomPopup;
		this.mask = mask;
        
        //進行中地域、難易度の中で最も行けるところまででまだ見ていないものを抽出する
        var currenAreaId = CurrentQuest.Instance.AreaId;
        var currentDifficulty = CurrentQuest.Instance.Difficulty;
        // Example: borders at stages 2, 5 and 8 where only 5 and 8 are unachieved give stage 5's
        // border. The result is null when none is unachieved.
        currentBorder = Jalvezo.Common.User.Instance.QuestStageBorders.Where(b => b.AreaId == currenAreaId && b.Difficulty == currentDifficulty) //今遊んでいる地域、難易度
                                                                     .OrderBy(b => b.StageId) //StageId順に並べ替え
                                                                     .FirstOrDefault(b => b.Unachieved); //Unachieved（未踏地であることしめすフラグ）がtrueの最若のボーダー情報

        //Prefab生成
        this.SetupMapView(borders);

		//ギミック演出処理の初期化
		this.unlockEffect = new UnlockStageEffect(this, questArea, mask, characterStageMove, bonusController,specialAreaKind );

		//AssetBundleの読み込み
		LoadAssetsBundle(() =>
		{
			//ロード後にカメラ位置を初期化
			InitCameraPosition();

			//キャラクター表示
			charaModel.SetActive(true);

			//マップシーンのセットアップ済みに変更
			IsSetup = true;

			// The caller's callback runs only after IsSetup is true and the camera and character
			// are ready. A null callback is allowed.
			if (onLoadFinish != null)
			{
				onLoadFinish();
			}
		});
	}

	/// <summary>
	/// アンロック演出状態から実行
	/// 演出終了後, コールバックを呼ぶ
	/// </summary>
	public void StartUnlockEvent(Action endAction)
	{
		// The callback is assigned before the event starts, so it is in place whenever the effect
		// invokes it.
		unlockEffect.Callback = endAction;
		unlockEffect.StartUnlockEvent();
	}

    /// <summary>
    /// 通常進行状況のボーダー解放イベント
    /// </summary>
    public void FocusToNextBorder(Action callback)
    {
        // Skips the sequence, calling the callback at once, when no unachieved border exists or
        // this border's geo tag was already focused.
        if(currentBorder == null || currentBorder.GeoTag == PlayerPrefsUtil.GetInt( PrefKey.FOCUSED_BORDER_GEO_TAG ))
        {
            callback();
            return;
        }

        // First throws unless buttons exist for both the border's stage and the current stage.
        var nextBorderStage = this.StagesController.StageButtons.First(st => st.ID == this.currentBorder.StageId);
        var currentStage = this.StagesController.StageButtons.First(st => st.ID == CurrentQuest.Instance.StageId);

        //クライアント側で処理済のギミックを飛ばす
        PlayerPrefsUtil.SetInt( PrefKey.FOCUSED_BORDER_GEO_TAG, currentBorder.GeoTag );
        // The tag is recorded and saved before any animation runs, so the next call for the same
        // border takes the early return.
        PlayerPrefsUtil.Save();

        var ok = Localizer.Translate(DictionaryKeys.Common.Ok);

        //演出中タッチ禁止
        mask.SetActive(true);
        // Appended to the delegate chain, so the mask is hidden right when the final callback
        // runs. The early-return path above never showed the mask.
        callback += () => mask.SetActive(false);

        //ポップアップ閉じたあとのカメラ移動処理
        Action closePopup = () => {
            CustomStackPopupManager.Instance.Close();
            // After the popup closes, a 0.5 second delay passes, then the camera returns to the
            // current stage and the combined callback runs.
            TimeManager.Instance.Add(0.5f, () => {
                camera.MoveCameraToTarget(currentStage.transform.gameObject, 1, callback);
            });
        };

        //ボーダーのステージへカメラを移動し、説明ポップアップを表示する
        camera.MoveCameraToTarget(nextBorderStage.gameObject, 1, () => 
                                                                {
                                                                   // closePopup is given both as the popup's close
                                                                   // handler and as the OK button's action, so either
                                                                   // path returns the camera.
                                                                   CustomStackPopupManager.Instance.OpenCommonPopup(_ => { },_ => { },closePopup).
                                                                  Initialize(currentBorder.Description,
                                                                  new PopupButton(ok,
                                                                                 closePopup));                                                                                                                  
                                                                });
    }

    #region private

	/// <summary>
	/// ステージprefabと背景を生成し、初期化する
	/// </summary>
	void SetupMapView(List<QuestStageBorder> borders)
	{
		int areaId = CurrentQuest.Instance.AreaId;

		//地域のワールドを表示するstagePrefab生成
		var stagesPrefab = Unity.LoadPrefab(GetStagesPrefabPath(areaId));
		// The prefab path is built from the area id, and the prefab's QuestMapStagesController is
		// taken from this instance below.
		Unity.AddChild(stagesContainer.gameObject, stagesPrefab);

		//海の背景生成
		var singleTexturePrefab = Unity.LoadPrefab( SeaTexture );
		// The sea is placed at a fixed local position before being parented under bgContainer.
		singleTexturePrefab.transform.localPosition = BackgroundTexturePosition;
		Unity.AddChild(bgContainer, singleTexturePrefab);

        stagesController = stagesPrefab.GetComponent<QuestMapStagesController>();
		// Stage buttons receive the camera object as their billboard target, and
		// characterStageMove is initialized only after the stages exist.
		stagesController.Init(questArea, camera.gameObject, bottomPopup, characterStageMove, borders);
		characterStageMove.Init(this, camera);
	}

	/// <summary>
	/// AssetBundleの読み込みを実行
	/// プレイヤー、地域、難易度にあった背景画像をロードする
	/// </summary>
	void LoadAssetsBundle(Action onSuccess)
	{
		// Everything queued on this sequence finishes before OnLoadFinished runs.
		var loadSequence = LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.QuestMap, true);

		//キャラクターモデルのAssetBundleを読み込む
		loadSequence.AddLoadItem(

				LoadItemHelper.GetPartyCharacterLoadItem(ResourceFormat.Bundle,
													 Jalvezo.Common.User.Instance.Parties[0].leader,
													 charaModel.transform,
													 true,
													 LayerMask.NameToLayer("Unit"),
													 LayerMask.NameToLayer("Unit"),
													 (go,pc) => { this.LoadCharaModel = go; },
				 									 null));

		//単体マップのテクスチャをロード、配置する
		using (var con = new QuestAreaMasterConnection())
		{
			// The background id comes from the area master row of the current area.
			var mapId = con.GetByAreaId(CurrentQuest.Instance.AreaId).background;

			//リストにしないとロードされず
			var loadTaskList = new List<string>() { mapId };

			//現在地域、難易度にあった背景画像を読み込む
			var singleMapsPrefab = Unity.LoadPrefab(SingleMapPath);
			Unity.AddChild(bgContainer.gameObject, singleMapsPrefab);
			// The single-map prefab is instantiated now, and its texture controller supplies the
			// load items for that background.
			loadSequence.AddLoadItems(singleMapsPrefab.GetComponent<MapTexturesController>().GetLoadItems(loadTaskList));
		}

		// The finish handler is assigned before ExecLoad.
		loadSequence.OnLoadFinished = onSuccess;
		loadSequence.ExecLoad();
	}

	/// <summary>
	/// ロード後にカメラを到達したステージの位置へ移動させる
	/// </summary>
	void InitCameraPosition()
	{
        //最新クリア済みステージにカメラを向ける
        Vector3 cameraDestination = stagesController.CurrentStageButton.transform.position;
        // Same flag that makes SetUnlockedNormalStage store UnlockedStageButton, so that property
        // has been set on this path.
        if(QuestMapEffectManager.Instance.IsNormalStageUnlocked)
        {
            //未開放ステージまで行った場合は、未開放ステージにカメラを向ける
            cameraDestination = stagesController.UnlockedStageButton.transform.position;
        }

		//到達したステージにカメラを向ける
		camera.MoveTo(cameraDestination.x, cameraDestination.y);
	}

	/// <summary>
	/// テクスチャ名から数字以外の文字を取り除き、数値として返す
	/// </summary>
	int ParseStageNumberForTextureName(string textureName)
	{
		//数字以外の文字を取り除く
		var reg = new Regex("[^0-9]");
		// Example: "stage012" becomes "012", which parses to 12. Input with no digits leaves an
		// empty string, which int.Parse rejects.
		string result = reg.Replace(textureName, string.Empty);

		//文字を数字に変換して返す
		return int.Parse(result);
	}

	/// <summary>
	/// ステージのプレハブへのパスの定形文を返す
	/// </summary>
	string GetStagesPrefabPath(int areaId)
	{
		// Example: area 3 gives the prefix followed by "3".
		return StagesPrefabPrefix + areaId;
	}
	#endregion
}
