/*
 * Drives the stage buttons of one area map. Init stores its collaborators, then pairs each button
 * with the stage master for the current area and difficulty. It enables the buttons whose stage is
 * unlocked, then turns some of those off again while an unlock effect is pending. It loads
 * cleared-mission stars and finally gives every button the click handler. A click opens the bottom
 * popup for that stage and starts the character moving toward it. The popup and the move both read
 * the questArea stored at Init.
 */
using Peldaria;
using Jalvezo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class QuestMapStagesController : MonoBehaviour
{
	/** ステージボタン一覧 **/
	[SerializeField]
	List<StageButtonController> stageButtons;

	/** ステージ選択画面GameObject **/
	GameObject stageSelectView;

	/** タップ判定のカメラ **/
	GameObject threeDCamera;

	/** 下部のポップアップView **/
	Jalvezo.Common.QuestStageBottomPopupView bottomPopup;

	/** 未クリアの一番若いステージのID **/
	int lastUnlockedStageId;

	/** キャラクター移動処理 **/
	CharacterStageMove characterStageMove;

    /** エリア情報 **/
    QuestAreaResponse questArea;

	/// <summary>
	/// 現在のクエストのステージボタンを取得するプロパティ
	/// </summary>
	public StageButtonController CurrentStageButton 
	{
		get
		{
			// Matched by button ID against CurrentQuest's StageId. Returns null when no button has
			// that ID.
			return this.stageButtons.FirstOrDefault(x => x.ID == CurrentQuest.Instance.StageId);
		}
	}

	/// <summary>
	/// ステージボタンリストを返すProperty
	/// </summary>
	public List<StageButtonController> StageButtons
	{
		get
		{
			return stageButtons;
		}
	}

	/// <summary>
	/// 解放されたところまで行くステージボタンを返すProperty
	/// </summary>
	public StageButtonController UnlockedStageButton { get; private set; }

	/// <summary>
	/// 解放されたマルチステージボタンを返すProperty
	/// </summary>
	public List<StageButtonController> UnlockedMultiButtons { get; set; }

	/// <summary>
	/// 初期化処理. View生成時にコントローラから呼ばれる
	/// </summary>
	public void Init(
		QuestAreaResponse questArea,
		GameObject threeDCamera, 
		Jalvezo.Common.QuestStageBottomPopupView bottomPopup, 
		CharacterStageMove characterStageMove,
		List<QuestStageBorder> borders)
	{
		//引数
		this.threeDCamera = threeDCamera;
		// These must be stored before any button gets OnButtonClick, because that handler reads
		// bottomPopup, characterStageMove and questArea.
		this.bottomPopup = bottomPopup;
		this.characterStageMove = characterStageMove;
		this.questArea = questArea;

		//アエリア情報に応じてステージの表示、非表示を制御する
        UpdateAreaStatus(questArea, borders);

        // Buttons are wired only after UpdateAreaStatus, so the handler is attached to buttons
        // whose IDs and enabled state are already set.
        foreach(var btn in stageButtons)
		{
			btn.Init(threeDCamera, OnButtonClick);
		}
	}

	/// <summary>
	/// ステージボタンクリックの処理.
	/// ステージごとに処理が異なるため、個別実装
	/// </summary>
	public void OnButtonClick(int stageId)
	{
		//マスターデータとクリア履歴を利用して、更新
		var stageMaster = questArea.unlocked_stages.FirstOrDefault(stage => stage.id == stageId);
		// No cleared result means the stage has never been cleared.
		var clearedResult = questArea.cleared_results.FirstOrDefault(result => result.stage_id == stageId);

		// In that case a list is built with every mission of the stage marked not cleared, so the
		// popup always receives a mission list.
		var missions = clearedResult == null ? GenerateNoClearMissionStatus(stageMaster) : clearedResult.mission_status_list;

		//ポップアップ表示
		bottomPopup.Open(stageMaster, missions, CurrentQuest.Instance.Difficulty);

		//キャラクタ移動
		characterStageMove.StartMove(stageId, CurrentQuest.Instance.StageId, this.questArea, null);
	}

    #region UnlockArea
    /// <summary>
    /// エリアのアンロック状態を更新する
    /// </summary>
    private void UpdateAreaStatus(QuestAreaResponse currentArea, List<QuestStageBorder> borders)
    {
        //ステージボタンの状態のアップデート
        var unlockedStages = currentArea.unlocked_stages.OrderBy(stage => stage.id).ToList();

        // The connection is disposed by the using block as soon as the query returns. The result
        // is sorted by stage_id so it lines up with the buttons by position.
        List<QuestStageConstMaster> stageMasters;
        using (var con = new QuestStageConstMasterConnection())
        {
            stageMasters = con.GetByAreaAndDifficulty(CurrentQuest.Instance.AreaId, CurrentQuest.Instance.Difficulty).OrderBy(master => master.stage_id).ToList();
        }

        //ステージボタンの設定
        SetStageButtons(stageMasters, unlockedStages, borders);

        //アンロックされている最も大きい番号のステージボタン
        SetUnlockedNormalStage(unlockedStages);

        //マルチステージ解放演出を行う場合は先にオフにしておく
        SetUnlockedMultiStage(unlockedStages);

        //クリア~ミッションのステータスを更新
        SetMissionStatus(currentArea);
    }

    /// <summary>
    /// ステージボタン情報の登録.
    /// マスタデータに基づいてステージ名を変更する
    /// </summary>
    private void SetStageButtons(List<QuestStageConstMaster> stageMasters, List<QuestStageMaster> unlockedStages, List<QuestStageBorder> borders)
    {
        // Every button is reset first. The unlock methods that run after this one can then turn
        // specific buttons off again without a later step re-enabling them.
        for(int i = 0; i < stageButtons.Count; i++)
        {
            stageButtons[i].ClearStatus();

            // The i-th button gets the i-th master in ascending stage_id order. stageMasters needs
            // at least as many entries as there are buttons, and the buttons must be listed in
            // that same order.
            var master = stageMasters[i];

            stageButtons[i].SetStageInfo(
                master,
                borders.FirstOrDefault(b => b.AreaId == master.area_id &&
                                            b.StageId == master.stage_id &&
                                            b.Difficulty == master.difficulty),
                unlockedStages.Select(st => st.id));
        }
    }

    /// <summary>
    /// アンロックされた最も大きい番号のステージ(マルチでないもの)を取得し、SetEnableをオフにしてボタンを使用不可能状態にする
    /// </summary>
    private void SetUnlockedNormalStage(List<QuestStageMaster> unlockedStages)
    {
        if(!QuestMapEffectManager.Instance.IsNormalStageUnlocked)
            return;

        // Example: unlocked ids 1, 2 and 3, where 3 is multi-only, give 2. Max throws if no
        // non-multi stage is unlocked. InitCameraPosition in QuestMapView reads the button stored
        // here when the same flag is set.
        var unlockedId = unlockedStages.Where(stage => !stage.IsMultiOnly)
                                      .Select(stage => stage.id).Max();
        UnlockedStageButton = stageButtons.FirstOrDefault(button => button.ID == unlockedId);
        this.UnlockedStageButton.SetEnable( false );
    }

	/// <summary>
	/// 解放済かつマルチ限定のステージボタンをSetEnableをオフにしてボタンを使用不可能状態にする
	/// </summary>
    private void SetUnlockedMultiStage(List<QuestStageMaster> unlockedStages)
    {
        if(!QuestMapEffectManager.Instance.IsMultiUnlocked)
            return;

        // Only multi-only stages that are locked behind the current quest stage qualify. For
        // example, a multi stage whose LockingStageId equals the current StageId is collected and
        // disabled.
        var unlockedMultiIds = unlockedStages.Where(stage => stage.IsMultiOnly)
            .Where(stage => stage.LockingStageId == CurrentQuest.Instance.StageId)
            .Select(stage => stage.id).ToList();
        this.UnlockedMultiButtons = this.stageButtons.Where(button => unlockedMultiIds.Contains(button.ID)).ToList();
        this.UnlockedMultiButtons.ForEach(button => button.SetEnable( false ));
    }

    private void SetMissionStatus(QuestAreaResponse currentArea)
    {
        foreach(var stageBtn in stageButtons)
        {
            var clearedResult = currentArea.cleared_results.FirstOrDefault(result => result.stage_id == stageBtn.ID);
            // Buttons without a cleared result keep the empty stars set by ClearStatus.
            if(clearedResult != null)
                stageBtn.SetMissionStatus(clearedResult.mission_status_list);
        }
    }

    /// <summary>
    /// 未クリアの場合、クリア扱いのミッションのリストが無いため生成して返す
    /// </summary>
    private List<QuestMission> GenerateNoClearMissionStatus(QuestStageMaster stage)
    {
        var missionStatus = new List<QuestMission>();
        // One entry per master mission, in master order, each built with cleared set to false.
        stage.missions.ForEach(mission => missionStatus.Add(new QuestMission(mission.id, false)));
        return missionStatus;
    }
    #endregion
}
