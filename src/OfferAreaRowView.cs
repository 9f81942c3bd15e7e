/*
 * Base row for an area in the offer list: subclasses fill in the area id, difficulty and
 * background name, and this class supplies the texture load item, the area name and the tap that
 * opens the multiplayer lobby filtered to that area and difficulty.
 */
using Peldaria;
using UnityEngine;

public class OfferAreaRowView : MonoBehaviour
{
	[SerializeField] protected UITexture bg;
	[SerializeField] private UILabel areaNameLabel;

	protected int areaId;
	protected DifficultyCode difficulty;

	public string BgName {
		get; protected set;
	}

	/// <summary>
	/// BgName must be set before this call, and the loaded texture goes to bg through SetTexture.
	/// </summary>
	public Jalvezo.Common.QuestMapTextureLoadItem GetTextureLoadItem() {
		return new Jalvezo.Common.QuestMapTextureLoadItem (
			Jalvezo.Common.ResourceFormat.Bundle, 
			BgName,
			SetTexture
		);
	}

	public void OnTouchup() {

		Jalvezo.Common.PhotonRoomFilterProperty filter = new Jalvezo.Common.PhotonRoomFilterProperty {
			AreaId     = areaId,
			Difficulty = difficulty
		};

		QuestMultiLobbySceneController.SceneParameter parameter = QuestMultiLobbySceneController.CreateParams(filter);
		SceneManager.GotoSceneWithMenuSetAsync(SceneName.QuestMultiLobby, parameter);
	}

	protected void UpdateView() {
		using (var conn = new QuestAreaMasterConnection()) {
			areaNameLabel.text = conn.GetByAreaId (areaId).Name;
		}
	}

	void SetTexture(Texture texture) {
		bg.mainTexture = texture;
	}
}
