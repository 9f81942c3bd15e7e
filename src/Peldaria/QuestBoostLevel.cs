/*
 * Holds the current level of each of the four quest boosts: operation time, skill trigger, HP and
 * chain. The list constructor picks each level out of boost content entries by effect type; the
 * other constructors take the levels directly, read them from a dictionary, or leave them at 0.
 * Dictionary keys and the Photon stream order both follow the four field names in the same
 * sequence.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

using System.Linq;

namespace Peldaria
{
	/// <summary>
	/// クエストブーストのレベル情報を保持するクラス
	/// </summary>
	[Serializable]
	public class QuestBoostLevel : IDLiteBase, IPhotonSerializable
	{
		/// <summary>操作時間</summary> 
		public int optime_boost;
		/// <summary>スキル発動</summary> 
		public int skill_boost;
		/// <summary>HP</summary> 
		public int hp_boost;
		/// <summary>チェイン</summary> 
		public int chain_boost;

		/// <summary>
		/// ブースト内容から初期化
		/// </summary>
		public QuestBoostLevel(List<QuestBoostContent> boostContents)
		{
			// First takes the first entry of each type and throws InvalidOperationException when a
			// type is absent, so the list must hold all four effect types.
			optime_boost = boostContents.First((c) => c.Type == PassiveCharacterEffect.inc_optime).CurrentLevel;
			skill_boost = boostContents.First((c) => c.Type == PassiveCharacterEffect.skill_count_boost).CurrentLevel;
			hp_boost = boostContents.First((c) => c.Type == PassiveCharacterEffect.hp_up).CurrentLevel;
			chain_boost = boostContents.First((c) => c.Type == PassiveCharacterEffect.chain_boost).CurrentLevel;
		}

		/// <summary>
		/// QuestBoostLevel Constructor
		/// </summary>
		public QuestBoostLevel()
		{
		}

		/// <summary>
		/// QuestBoostLevel Constructor
		/// </summary>
		/// <param name="optime_boost">操作時間</param>
		/// <param name="skill_boost">スキル発動</param>
		/// <param name="hp_boost">HP</param>
		/// <param name="chain_boost">チェイン</param>
		public QuestBoostLevel(int optime_boost, int skill_boost, int hp_boost, int chain_boost)
		{
			this.optime_boost = optime_boost;
			this.skill_boost = skill_boost;
			this.hp_boost = hp_boost;
			this.chain_boost = chain_boost;
		}

		/// <summary>
		/// QuestBoostLevel Constructor
		/// </summary>
		/// <param name="dict">ハッシュ</param>
		public QuestBoostLevel(IDictionary dict)
		{
			// Uses the same keys that Serialize writes.
			optime_boost = ParseInt(GetItem(dict, "optime_boost"));
			skill_boost = ParseInt(GetItem(dict, "skill_boost"));
			hp_boost = ParseInt(GetItem(dict, "hp_boost"));
			chain_boost = ParseInt(GetItem(dict, "chain_boost"));
		}

		/// <summary>
		/// 文字列表記
		/// </summary>
		/// <returns>文字列表記</returns>
		public override string ToString()
		{
			return "QuestBoostLevel(optime_boost=" + optime_boost + ", skill_boost=" + skill_boost + ", hp_boost=" + hp_boost + ", chain_boost=" + chain_boost + ")";
		}

		/// <summary>
		/// Dictionaryにシリアライズする
		/// </summary>
		/// <returns>シリアライズしたDictionaryオブジェクト</returns>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>() {
				{ "optime_boost", optime_boost },
				{ "skill_boost", skill_boost },
				{ "hp_boost", hp_boost },
				{ "chain_boost", chain_boost }
			};
		}

		/// <summary>
		/// PhotonEngine用により直接 MemoryStream にシリアライズする
		/// </summary>
		/// <param name="ms">シリアライズ先の MemoryStream</param>
		public void Serialize(MemoryStream ms)
		{
			// Written as four ints in this order, which Deserialize reads back identically.
			PhotonSerializeUtil.Write(ms, optime_boost);
			PhotonSerializeUtil.Write(ms, skill_boost);
			PhotonSerializeUtil.Write(ms, hp_boost);
			PhotonSerializeUtil.Write(ms, chain_boost);
		}

		/// <summary>
		/// PhotonEngine用。シリアライズされた MemoryStreamから直接データを復元する。
		/// </summary>
		/// <param name="ms">データが保存された MemoryStream</param>
		public void Deserialize(MemoryStream ms)
		{
			// Must stay in step with Serialize; any mismatch shifts every later value.
			optime_boost = PhotonSerializeUtil.ReadInt(ms);
			skill_boost = PhotonSerializeUtil.ReadInt(ms);
			hp_boost = PhotonSerializeUtil.ReadInt(ms);
			chain_boost = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
