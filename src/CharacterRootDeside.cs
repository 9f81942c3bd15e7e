/*
 * Steps the player character one stage button at a time toward a target stage, allowing for
 * multiplayer-only stages. Init records the target and the start. For each of them that is
 * multiplayer-only, it also records its locking stage. Each GetNextStageButton call then advances
 * CurrentStageId by one hop and returns that button, or returns null once the target is reached.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

/// <summary>
/// キャラクターの残りがどこに進むかを決める
/// </summary>
internal class CharacterRootDeside
{
	// ステージボタンのリスト
	private List<StageButtonController> stageButtons;

	// 移動対象
	private int targetStageId;

	// 移動対象がマルチプレイのみなら対となるステージID
	private int? targetMultiUnlockedId;

	// 移動前がマルチプレイのみなら対となるステージID
	private int? currentMultiUnlockedId;
	private QuestAreaResponse questArea;

	// 次に移動するステージID
	public int CurrentStageId { get; private set; }

	public void Init(int targetStageId, int currentStageId, List<StageButtonController> stageButtons, QuestAreaResponse questArea)
	{
		this.targetStageId = targetStageId;
		CurrentStageId = currentStageId;
		this.stageButtons = stageButtons;
		this.questArea = questArea;
		SetupForMulti();
	}

	/// <summary>
	/// 次移動するステージボタンのGemObjを取得する
	/// </summary>
	/// <returns>移動先のGemObj</returns>
	public StageButtonController GetNextStageButton()
	{
		// 移動先が現在のステージなら
		if (CurrentStageId == targetStageId) {
			// Null tells the caller the route is finished.
			return null;
		}

		return CharacterRootForStage();
	}

	// 遷移時のチェック項目
	private void SetupForMulti()
	{
		// リセット
		targetMultiUnlockedId = null;
		currentMultiUnlockedId = null;

		// 移動先がマルチステージ用か
		var targetMultiStage = questArea.unlocked_stages.FirstOrDefault(stage => stage.id == targetStageId);
		// The FirstOrDefault result is dereferenced, so both the target and current ids must be in
		// unlocked_stages.
		if (targetMultiStage.IsMultiOnly) {
			// 対となるIDを返す
			targetMultiUnlockedId = targetMultiStage.LockingStageId;
		}

		// 現在地点がマルチステージ用か
		var currentMultiStage = questArea.unlocked_stages.FirstOrDefault(stage => stage.id == CurrentStageId);
		if (currentMultiStage.IsMultiOnly) {
			// 対となるIDを返す
			currentMultiUnlockedId = currentMultiStage.LockingStageId;
		}
	}

	private StageButtonController CharacterRootForStage()
	{
		// マルチステージからの遷移ではないなら
		if (!currentMultiUnlockedId.HasValue) {
			int moveTargetStageId = targetStageId;

			// 移動先がロック解除が必要で、対のロック開放ステージが現在地なら
			if (targetMultiUnlockedId.HasValue) {
				// A multiplayer-only target is approached through its locking stage. Once the
				// character stands on that stage, it jumps straight to the target.
				moveTargetStageId = targetMultiUnlockedId.Value;
				if (targetMultiUnlockedId.Value == CurrentStageId) {
					CurrentStageId = targetStageId;
					return stageButtons.FirstOrDefault(stage => stage.ID == CurrentStageId);
				}
			}

			// Ordinary stages are walked by id. For example, going from 2 to 5 yields 3, 4, 5 over
			// three calls, and then null.
			if (CurrentStageId < moveTargetStageId) {
				CurrentStageId++;

			} else {
				CurrentStageId--;
			}

		// マルチステージからの遷移なら、赤玉に向かって移動、対のステージにキャラクターを移動
		} else {
			// Leaving a multiplayer-only stage first jumps to its locking stage. Later calls walk
			// on from there.
			CurrentStageId = currentMultiUnlockedId.Value;
			currentMultiUnlockedId = null; // 必ずマルチ用の移動は一回
		}

		return stageButtons.FirstOrDefault(stage => stage.ID == CurrentStageId);
	}
}
