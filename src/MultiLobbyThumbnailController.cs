/*
 * Character thumbnail for a lobby party slot: SetData loads the character model and job from their
 * master tables, hands them to the base controller's Init, then writes the level, job kind and
 * rarity stars onto the base class's widgets.
 */
using Peldaria;
using UnityEngine;

/// <summary>
/// ﾏﾙﾁﾛﾋﾞのパーティに表示するキャラクターのサムネイルコントローラー
/// </summary>
public class MultiLobbyThumbnailController : CharacterThumbnailController {

	private const string ThumbnailPrefabPath = "Default/Prefabs/UI/QuestMultiLobby/LobbyCharaThumbnail";

	/// <summary>
	/// 各コンポーネントにデータをセットする
	/// </summary>
	/// <param name="characterId">キャラクターのID</param>
	/// <param name="level">キャラクターのレベル</param>
	/// <param name="jobKind">キャラクターのジョブの種類</param>
	/// <param name="rarity">キャラクターのレアリティ</param>
	public void SetData(int characterId, int jobId, int level, JobKind kind, int rarity, bool preRegistration) {
		Init(characterId, jobId, level, kind, rarity, preRegistration);
	}

	/// <summary>
	/// 各データをマスターからロードして、ビューを作成する
	/// </summary>
	/// <param name="characterId">キャラクターのID</param>
	/// <param name="level">キャラクターのレベル</param>
	/// <param name="jobKind">キャラクターのジョブの種類</param>
	/// <param name="rarity">キャラクターのレアリティ</param>
	/// <param name="preRegistration">レアリティ星付きのキャラクターかどうか</param>
	private void Init(int characterId, int jobId, int level, JobKind kind, int rarity, bool preRegistration) {
		CharacterModelMaster character;
		JobModelMaster job;

		// Both master connections are disposed as soon as the two lookups are done.
		using ( var connection = new CharacterMasterConnection() ) {
			using ( var jobConnection = new JobModelMasterConnection() ) {
				character = connection.GetById( characterId ).CharacterModel;
				job = jobConnection.GetById( jobId );
			}
		}

		Init( character, job, preRegistration );
		SetLevel(level);
		SetJobKind(kind);
		SetRarity(rarity);
	}


	/// <summary>
	/// レア度によって星状態をセットする
	/// </summary>
	/// <param name="rarity">キャラクターのレア度</param>
	private void SetRarity(int rarity) {
		// If the first star slot is null, no stars are touched.
		if (this.rarities[0] == null) {
			return;
		}
		// Stars below rarity are shown: rarity 3 shows stars 0-2 and hides the rest up to
		// MaxRarity.
		for (int i = 0; i < MaxRarity; i++) {
			if ( i < rarity ) {
				rarities[i].gameObject.SetActive( true );
			} else {
				rarities[i].gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// キャラクターのレベルのテキストをセットする
	/// </summary>
	/// <param name="level">キャラクターのレベル</param>
	private void SetLevel(int level) {
		// The level is appended to LevelTextHeader, so level 25 gives the header followed by "25".
		label.text = LevelTextHeader + level;
	}
}
