/*
 * Drives one area tile on the quest map. Init stores the area id and difficulty and unlocks the
 * tile. SetEnable switches the button, the lock icon and the label between the area's master-data
 * name and a secret-area text. OnAreaButton picks a stage, updates the current quest and moves to
 * the download scene.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using System.Linq;

public class AreaMapController : MonoBehaviour
{
	[SerializeField] private UITexture mapTexture;
	[SerializeField] private ButtonAction buttonAction;
	[SerializeField] private GameObject lockIcon;
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private GameObject effectPosition;

	/// <summary>
	/// Translated once when the class is first used, and shared by every tile.
	/// </summary>
	private static readonly string SecretAreaChar = Localizer.Translate(DictionaryKeys.QuestPrior.SecretArea);

	public int Id { get; private set; }
	public Vector3 AreaMapPosition => this.transform.position;

	public GameObject EffectPosition => effectPosition;

	private DifficultyCode difficulty;

	public void Init(int id, DifficultyCode difficulty)
	{
		Id = id;
		this.difficulty = difficulty;
		SetEnable(true);
	}

	public void SetTexture(Texture texture)
	{
		mapTexture.mainTexture = texture;
	}

	public void SetEnable(bool enable)
	{
		buttonAction.Enabled = enable;
		lockIcon.SetActive(!enable);
		if (enable) {
			using (var master = new QuestAreaMasterConnection()) {
				nameLabel.text = master.GetByAreaId(Id).Name;
			}
		} else {
			nameLabel.text = SecretAreaChar;
		}
	}

	public void OnAreaButton()
	{
		// Tapping the current area again keeps the current stage and only applies this tile's
		// difficulty.
		if (CurrentQuest.Instance.AreaId == Id) {
			CurrentQuest.Instance.Update(Id, CurrentQuest.Instance.StageId, difficulty);
		} else {
			var unlockStgaeIds = User.Instance.QuestStatusService.GetUnlockQuestStages(Id, difficulty);
			int maxStageId;
			using (var master = new QuestStageConstMasterConnection()) {
				var stageIds = master.GetByAreaAndDifficulty(Id, difficulty).Where(stage => !stage.multiplay_only).Select(stage => stage.stage_id);
				// Picks the highest stage id that is both unlocked and not multiplay-only. For
				// example, unlocked {1,2,3,5} with 5 multiplay-only gives 3. Max throws if the
				// intersection is empty.
				maxStageId = unlockStgaeIds.Intersect(stageIds).Max();
			}
			CurrentQuest.Instance.Update(Id, maxStageId, difficulty);
		}
		SceneManager.GotoScene(SceneName.Download, DownloadSceneController.CreateParams(DownloadSceneController.ScenePhase.StageDepended, Id), false);
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayYes);
	}
}
