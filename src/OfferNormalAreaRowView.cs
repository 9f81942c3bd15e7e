/*
 * Normal-area row loaded from its prefab, whose background comes from the area's first stage model
 * before the id, difficulty and name label are filled in.
 */
using Peldaria;
using UnityEngine;

public class OfferNormalAreaRowView : OfferAreaRowView {
	const string PrefabPath = "Default/Prefabs/UI/QuestMap/OfferNormalAreaRowView";
	const int DefaultStageId = 1;

	public static OfferNormalAreaRowView Spawn() {
		return Jalvezo.Utils.Unity
			.LoadPrefab (PrefabPath)
			.GetComponent<OfferNormalAreaRowView> ();
	}

	public void UpdateView(int areaId, DifficultyCode difficulty) {

		BgName = GetBgName (areaId);
		this.areaId = areaId;
		this.difficulty = difficulty;

		UpdateView ();
	}

	/// <summary>
	/// Reads ui_texture from stage DefaultStageId, which is 1, of the given area.
	/// </summary>
	string GetBgName(int areaId) {
		QuestStageModelMaster model;

		using (var conn = new QuestStageModelMasterConnection()) {
			model = conn.GetByIds (areaId, DefaultStageId);
		}
		return model.ui_texture;
	}
}
