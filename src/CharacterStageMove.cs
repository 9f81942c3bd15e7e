/*
 * Moves the player's character model along the quest-map stage buttons and keeps it beside the
 * camera-facing side of its stage. StartMove finishes at once when there is nothing to do, or
 * stores a new target while a move is running. Otherwise it plans the route with
 * CharacterRootDeside and a per-hop time with CharacterStageMoveTime. Each hop is a tween whose
 * completion calls CharacterTransition again. The chain ends in FinishTransition, which runs the
 * callback, turns the model back and stops the run animation. Init must be called before
 * StartMove.
 */
using UnityEngine;
using Jalvezo.Common;
using static Jalvezo.Common.TransitionManager;

// 自分キャラのステージ遷移制御
public class CharacterStageMove : MonoBehaviour
{
	private static readonly float RotationTime = 0.3f;
	private static readonly float CameraRotationTime = 1.0f;

	[SerializeField][FloatLabel("キャラのマップからの距離")] private float charaModelDistance; // 常に一定にキャラを見せるため
	[SerializeField] private GameObject charaContainer;

	private QuestMapCameraController threeDCamera;
	private int targetStageId;
	private float moveTime;
	private Vector3 currentLocalPosition;
	private Vector3 targetLocalPosition;
	private Animator animator;
	private GameObject loadCharaModel;
	private System.Action moveEnd;
	private StageButtonController nextStage;
	private CharacterRootDeside characterRootDeside;
	private Billboard charaBillboard;
	private QuestMapView questMapView;
	private CharacterStageMoveTime charaMoveTime;
	private PwTransition charaMoveTransition;
	private PwTransition charaRotateTransition;
	private PwTransition cameraMoveTransition;
	private bool isMoving;
	/// <summary>
	/// A target requested while moving. It is picked up at the next hop boundary.
	/// </summary>
	private int? newTargetStageId;
	private Peldaria.QuestAreaResponse questArea;

	public void Init(QuestMapView questMapView, QuestMapCameraController camera)
	{
		this.questMapView = questMapView;
		threeDCamera = camera;
	}

	public void StartMove(int targetStageId, int currentStageId, Peldaria.QuestAreaResponse questArea, System.Action moveEnd)
	{
		this.targetStageId = targetStageId;
		this.questArea = questArea;
		this.moveEnd = moveEnd;
		loadCharaModel = questMapView.LoadCharaModel;
		newTargetStageId = null;

		var moveTime = Mathf.Abs(targetStageId - currentStageId);
		if (moveTime == 0 && !isMoving) {
			if (moveEnd != null) {
				moveEnd.Invoke();
			}
			return;
		}

		// Set before the walk starts, so CurrentQuest already holds the destination during the
		// move.
		CurrentQuest.Instance.StageId = targetStageId;

		if (isMoving) {
			// A running hop chain is not restarted here. CharacterTransition redirects it once the
			// current hop ends.
			newTargetStageId = targetStageId;
			return;
		}
		isMoving = true;

		CharacterProvisionAndMove(targetStageId, currentStageId);

		RunCharacter(true);
		charaBillboard.SetTarget(null);
		// The Billboard target is cleared while running, and FinishTransition gives it back once
		// the final rotation is done.
		transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
	}

	private void CharacterTransition()
	{
		// バトルからの戻りで別のステージに飛んだ場合
		if (newTargetStageId != null && isMoving) {
			// Replans from the hop just reached, using CharacterRootDeside's current stage as the
			// new start.
			CharacterProvisionAndMove(newTargetStageId.Value, characterRootDeside.CurrentStageId);
			return;
		}

		nextStage = characterRootDeside.GetNextStageButton();
		if (nextStage == null) {
			FinishTransition();
			return;
		}

		MoveToTargetStage();

		RotateToTargetStage();
	}

	private void CharacterProvisionAndMove(int targetStageId, int currentStageId)
	{
		var stageButtons = questMapView.StagesController.StageButtons;

		// ロックの存在を考慮
		characterRootDeside.Init(targetStageId, currentStageId, stageButtons, questArea);

		moveTime = charaMoveTime.DecideMoveTime(targetStageId, currentStageId, questArea);
		newTargetStageId = null;
		CharacterTransition();

		// Assumes the button for stage id n sits at index n-1.
		var gemObject = stageButtons[targetStageId - 1].gameObject;

		// カメラをキャラクターの移動先に移動させる
		cameraMoveTransition = threeDCamera.MoveCameraToTarget(gemObject, CameraRotationTime, () => {
			cameraMoveTransition = null;
		});
	}

	// カメラ方向へのオフセット算出
	private Vector3 GetOffset(Vector3 targetPosition)
	{
		var offset = threeDCamera.transform.position - targetPosition;
		// Unit vector from the stage toward the camera. The model is placed charaModelDistance
		// along it, divided by this object's x scale.
		offset = offset / offset.magnitude;
		Vector3 position = offset * charaModelDistance / transform.localScale.x;
		return position;
	}

	// 移動処理
	private void MoveToTargetStage()
	{
		var offset = GetOffset(nextStage.transform.position);

		currentLocalPosition = charaContainer.transform.localPosition;
		// The new world position is set only to read back the target local position. The offset
		// back to the previous local position is then passed to MoveFrom for this hop.
		charaContainer.transform.position = nextStage.transform.position + offset;
		targetLocalPosition = charaContainer.transform.localPosition;

		Vector3 moveOffset = currentLocalPosition - charaContainer.transform.localPosition;

		charaMoveTransition = TransitionManager.Instance.MoveFrom(charaContainer, moveOffset, moveTime, CharacterTransition);
	}

	// 回転処理
	private void RotateToTargetStage()
	{
		Vector2 toPosition = new Vector2(targetLocalPosition.x, targetLocalPosition.y);
		Vector2 frontPosition = new Vector2(currentLocalPosition.x, currentLocalPosition.y);
		Vector2 move = toPosition - frontPosition;
		move = move.normalized;
		// Angle from the -y axis in the map plane, from 0 to 180. It is mirrored when moving
		// toward +x, so a move of (1,0) gives 270.
		float direction = Vector2.Angle(new Vector2(0, -1), move);
		if (move.x > 0) {
			direction = 360 - direction;
		}

		// こっちの方が近いよとか、回転方向に対しての調整
		float now = charaContainer.transform.localRotation.eulerAngles.y;
		float offset = direction - now;
		// Picks the shorter turn. For example, now 10 and direction 350 give an offset of 340, so
		// the direction becomes -10, a 20-degree turn.
		if (offset >= 180) {
			direction -= 360;
		} else if (offset <= -180) {
			direction += 360;
		}

		var toEuler = new Vector3(0, direction, 0);

		// 処理間隔が大きく、戻ってしまうので
		if (charaRotateTransition != null) {
			// A new rotation replaces any unfinished one, so two tweens never turn the model at
			// once.
			charaRotateTransition.Cancel();
		}
		charaRotateTransition = TransitionManager.Instance.RotateTo(charaContainer, toEuler, RotationTime, () => {
			charaRotateTransition = null;
		});
	}

	// キャラドタドタ走る
	private void RunCharacter(bool doRun)
	{
		if (animator == null) {
			animator = loadCharaModel.GetComponent<Animator>();
		}
		animator.SetBool("run", doRun);
	}

	// キャラの移動終了時に発火する
	private void FinishTransition()
	{
		if (moveEnd != null) {
			moveEnd.Invoke();
		}

		// 移動終了時の回転
		var toRotation = Vector3.zero;
		// Turns back to a Y of 0 or 360, whichever is nearer, and then hands the facing back to
		// the Billboard.
		if (charaContainer.transform.localRotation.eulerAngles.y >= 180) {
			toRotation.y = 360;
		}
		charaRotateTransition = TransitionManager.Instance.RotateTo(charaContainer, toRotation, RotationTime, () => {
			charaBillboard.SetTarget(threeDCamera.gameObject);
			charaRotateTransition = null;
		});

		RunCharacter(false);
		// Clearing this lets Update resume pinning the model beside the current stage.
		isMoving = false;
		charaMoveTransition = null;
	}

	void Awake()
	{
		characterRootDeside = new CharacterRootDeside();
		charaBillboard = GetComponent<Billboard>();
		charaMoveTime = new CharacterStageMoveTime();
	}

	// カメラの回転にキャラクターを追従させる
	void Update()
	{
		// Runs only while idle. During a move, the hop tweens own the position.
		if (questMapView.IsSetup && !isMoving) {
			var currentStagePos = questMapView.StagesController.CurrentStageButton.gameObject.transform.position;
			var offset = GetOffset(currentStagePos);
			charaContainer.transform.position = currentStagePos + offset;
		}
	}

	void OnDestroy()
	{
		if (charaMoveTransition != null) {
			charaMoveTransition.Skip();
		}
		if (charaRotateTransition != null) {
			charaRotateTransition.Skip();
		}
		if (cameraMoveTransition != null) {
			cameraMoveTransition.Skip();
		}
	}
}
