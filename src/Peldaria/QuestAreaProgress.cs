/*
 * Records one quest area's mission progress at a given difficulty: which stage and area, how many
 * missions exist and how many are cleared. It can be built from arguments, from a dictionary with
 * the same keys Serialize produces, or from a Photon stream, and MissionProgressRate turns the two
 * counts into a fraction. Difficulty travels as an int in the dictionary form and as an enum in
 * the stream form, and both forms keep the same field order.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	/// <summary>
	/// クエストエリアの進捗状況を管理するクラス
	/// </summary>
	[Serializable]
	public class QuestAreaProgress : IDLiteBase, IPhotonSerializable
	{
		/// <summary>クエストステージ id</summary> 
		public int stage_id;
		/// <summary>クエストエリア id</summary> 
		public int area_id;
		/// <summary>クエスト　難易度</summary>
		public DifficultyCode difficulty;
		/// <summary>総ミッション数</summary>
		public int total_mission_count;
		/// <summary>クリアしたミッション数</summary>
		public int cleared_mission_count;

		/// <summary>
		/// QuestAreaProgress Constructor
		/// </summary>
		public QuestAreaProgress()
		{
		}

        /// <summary>
		/// QuestAreaProgress Constructor
		/// </summary>
		/// <param name="stage_id">クエストステージ id</param>
		/// <param name="area_id">クエストエリア id</param>
		/// <param name="difficulty">難易度</param>
		/// <param name="total_mission_count">ミッション総数</param>
		/// <param name="cleared_mission_count">クリアしたミッション数</param>
        public QuestAreaProgress(int stage_id, int area_id, DifficultyCode difficulty, int total_mission_count, int cleared_mission_count)
		{
			this.stage_id = stage_id;
			this.area_id = area_id;
			this.difficulty = difficulty;
			this.total_mission_count = total_mission_count;
			this.cleared_mission_count = cleared_mission_count;
		}

		/// <summary>
		/// QuestAreaProgress Constructor
		/// </summary>
		/// <param name="dict">ハッシュ</param>
		public QuestAreaProgress(IDictionary dict)
		{
			stage_id = ParseInt(GetItem(dict, "stage_id"));
			area_id = ParseInt(GetItem(dict, "area_id"));
			// Stored as an int in the dictionary and cast back here; C# allows the cast for any
			// int, so an unlisted number still yields a DifficultyCode value.
			difficulty = (DifficultyCode)ParseInt(GetItem(dict, "difficulty"));
			total_mission_count = ParseInt(GetItem(dict, "total_mission_count"));
			cleared_mission_count = ParseInt(GetItem(dict, "cleared_mission_count"));
		}

		/// <summary>
		/// ミッション進捗度
		/// </summary>
		public float MissionProgressRate
		{
			get
			{
				// Float division: 3 cleared of 4 gives 0.75; with total_mission_count 0 the result
				// is NaN or infinity rather than an exception.
				return (float)cleared_mission_count / (float)total_mission_count;
			}
		}

		/// <summary>
		/// 文字列表記
		/// </summary>
		/// <returns>文字列表記</returns>
		public override string ToString()
		{
			return "QuestAreaProgress(stage_id=" + stage_id + ", area_id=" + area_id + ", difficulty=" + difficulty + ", total_mission_count=" + total_mission_count + ", cleared_mission_count=" + cleared_mission_count + ")";
		}

		/// <summary>
		/// Dictionaryにシリアライズする
		/// </summary>
		/// <returns>シリアライズしたDictionaryオブジェクト</returns>
		public override Dictionary<string, object> Serialize()
		{
			// Keys and the int difficulty match what the dictionary constructor parses.
			return new Dictionary<string, object>() {
				{ "stage_id", stage_id },
				{ "area_id", area_id },
				{ "difficulty", (int)difficulty },
				{ "total_mission_count", total_mission_count },
				{ "cleared_mission_count", cleared_mission_count }
			};
		}

		/// <summary>
		/// PhotonEngine用により直接 MemoryStream にシリアライズする
		/// </summary>
		/// <param name="ms">シリアライズ先の MemoryStream</param>
		public void Serialize(MemoryStream ms)
		{
			// Order must match Deserialize: stage, area, difficulty, total, cleared.
			PhotonSerializeUtil.Write(ms, stage_id);
			PhotonSerializeUtil.Write(ms, area_id);
			PhotonSerializeUtil.Write(ms, difficulty);
			PhotonSerializeUtil.Write(ms, total_mission_count);
			PhotonSerializeUtil.Write(ms, cleared_mission_count);
		}

		/// <summary>
		/// PhotonEngine用。シリアライズされた MemoryStreamから直接データを復元する。
		/// </summary>
		/// <param name="ms">データが保存された MemoryStream</param>
		public void Deserialize(MemoryStream ms)
		{
			stage_id = PhotonSerializeUtil.ReadInt(ms);
			area_id = PhotonSerializeUtil.ReadInt(ms);
			// Read as an enum to pair with the enum written by Serialize.
			difficulty = PhotonSerializeUtil.ReadEnum<DifficultyCode>(ms);
			total_mission_count = PhotonSerializeUtil.ReadInt(ms);
			cleared_mission_count = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
