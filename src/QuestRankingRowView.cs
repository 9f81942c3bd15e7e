/*
 * Builds one ranking row from a stage result: the rank number, a thumbnail for the result's
 * character and job, the player name and the score. Spawn loads the row prefab and returns its
 * component, and the caller parents it.
 */
using Peldaria;
using Jalvezo.Utils;
using UnityEngine;

public class QuestRankingRowView : MonoBehaviour
{
	private const string PrefabPath = "Default/Prefabs/UI/Common/QuestRankingRowView";

	[SerializeField]
	private UILabel rankLabel;

	[SerializeField]
	private UIWidget thumbnailContainer;

	[SerializeField]
	private UILabel playerName;

	[SerializeField]
	private UILabel score;

	public static QuestRankingRowView Spawn()
	{
		var go = Unity.LoadPrefab(PrefabPath);
		var rowView = go.GetComponent<QuestRankingRowView>();
		return rowView;
	}

	public void Initialize(Peldaria.QuestStageResult result, int rank)
	{
		InitView(result, rank);
	}

	private void InitView(Peldaria.QuestStageResult result, int rank)
	{
		rankLabel.text = rank.ToString();

		LoadThumbnail(result.Character, result.Job);

		playerName.text = result.PlayerName;
		score.text = result.Score.ToString();
	}

	private void LoadThumbnail(Peldaria.PersonCharacter character, Job job)
	{
		var ctrl = CharacterThumbnailController.Create(character, job, CharacterThumbnailController.ThumbnailType.Middle, thumbnailContainer.gameObject, thumbnailContainer.depth);

		// Icon, rarity and text overlays are hidden and the detail view is disabled, which leaves
		// a plain character picture.
		ctrl.HideIcon();
		ctrl.HideRarity();
		ctrl.HideText();
		ctrl.DisableShowDetail();
	}
}
