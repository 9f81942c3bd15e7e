/*
 * Records the summary numbers of one quest result (score, turns, panels, damage, chains, skills
 * and similar counts) as thirteen int fields. It can be filled from values, from a keyed
 * dictionary or from a MemoryStream, and written back to a dictionary or a stream. The stream form
 * is the thirteen ints in declaration order. Writer and reader must keep that order, because every
 * field has the same type and nothing in the types would show that two fields had been swapped.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestResultDetail : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		/// <summary>
		/// スコア
		/// </summary>
		public int total_score;
		
		/// <summary>
		/// 総ターン数
		/// </summary>
		public int total_turn;
		
		/// <summary>
		/// パネル合計
		/// </summary>
		public int total_panel;
		
		/// <summary>
		/// 受けたダメージ
		/// </summary>
		public int total_damaged;
		
		/// <summary>
		/// ボスターン數
		/// </summary>
		public int boss_turn;
		
		/// <summary>
		/// 最大ダメージ量
		/// </summary>
		public int max_damage;
		
		/// <summary>
		/// Field and key both keep the spelling hp_remain_persent; the dictionary constructor and
		/// Serialize() use that exact string, so the two must change together.
		/// </summary>
		public int hp_remain_persent;
		
		/// <summary>
		/// 最大パネル数
		/// </summary>
		public int max_panels;
		
		/// <summary>
		/// 最大連撃数
		/// </summary>
		public int max_chains;
		
		/// <summary>
		/// スキル発動
		/// </summary>
		public int use_skills;
		
		/// <summary>
		/// フィーバー発動
		/// </summary>
		public int fever_count;
		
		/// <summary>
		/// エネミー弱体化回数
		/// </summary>
		public int effected_count;
		
		/// <summary>
		/// 最大演出%
		/// </summary>
		public int max_percent;

		public QuestResultDetail() {}
		/// <summary>
		/// Takes its arguments in the same order the fields are declared and written to the stream.
		/// </summary>
		public QuestResultDetail(int total_score, int total_turn, int total_panel, int total_damaged, int boss_turn, int max_damage, int hp_remain_persent, int max_panels, int max_chains, int use_skills, int fever_count, int effected_count, int max_percent) {
			this.total_score = total_score;
			this.total_turn = total_turn;
			this.total_panel = total_panel;
			this.total_damaged = total_damaged;
			this.boss_turn = boss_turn;
			this.max_damage = max_damage;
			this.hp_remain_persent = hp_remain_persent;
			this.max_panels = max_panels;
			this.max_chains = max_chains;
			this.use_skills = use_skills;
			this.fever_count = fever_count;
			this.effected_count = effected_count;
			this.max_percent = max_percent;
		}
		/// <summary>
		/// Reads each of the thirteen keys with ParseInt; every key is its field name verbatim.
		/// </summary>
		public QuestResultDetail(System.Collections.IDictionary dict) {
			total_score = ParseInt(GetItem(dict, "total_score"));
			total_turn = ParseInt(GetItem(dict, "total_turn"));
			total_panel = ParseInt(GetItem(dict, "total_panel"));
			total_damaged = ParseInt(GetItem(dict, "total_damaged"));
			boss_turn = ParseInt(GetItem(dict, "boss_turn"));
			max_damage = ParseInt(GetItem(dict, "max_damage"));
			hp_remain_persent = ParseInt(GetItem(dict, "hp_remain_persent"));
			max_panels = ParseInt(GetItem(dict, "max_panels"));
			max_chains = ParseInt(GetItem(dict, "max_chains"));
			use_skills = ParseInt(GetItem(dict, "use_skills"));
			fever_count = ParseInt(GetItem(dict, "fever_count"));
			effected_count = ParseInt(GetItem(dict, "effected_count"));
			max_percent = ParseInt(GetItem(dict, "max_percent"));
		}

		public override string ToString() {
			return "QuestResultDetail(total_score=" + total_score + ", total_turn=" + total_turn + ", total_panel=" + total_panel + ", total_damaged=" + total_damaged + ", boss_turn=" + boss_turn + ", max_damage=" + max_damage + ", hp_remain_persent=" + hp_remain_persent + ", max_panels=" + max_panels + ", max_chains=" + max_chains + ", use_skills=" + use_skills + ", fever_count=" + fever_count + ", effected_count=" + effected_count + ", max_percent=" + max_percent + ")";
		}

		/// <summary>
		/// Produces the same thirteen keys the dictionary constructor reads, so an object can be
		/// turned into a dictionary and rebuilt from it.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
				{ "total_score", total_score },
				{ "total_turn", total_turn },
				{ "total_panel", total_panel },
				{ "total_damaged", total_damaged },
				{ "boss_turn", boss_turn },
				{ "max_damage", max_damage },
				{ "hp_remain_persent", hp_remain_persent },
				{ "max_panels", max_panels },
				{ "max_chains", max_chains },
				{ "use_skills", use_skills },
				{ "fever_count", fever_count },
				{ "effected_count", effected_count },
				{ "max_percent", max_percent },
			};
		}
		
		/// <summary>
		/// Every value goes through the same int overload, so a reorder here that Deserialize does
		/// not match gives no type mismatch to catch it. Values would simply land in the wrong
		/// fields, for example total_turn read into total_score.
		/// </summary>
		public void Serialize(System.IO.MemoryStream ms) {
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, total_score);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, total_turn);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, total_panel);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, total_damaged);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, boss_turn);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, max_damage);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, hp_remain_persent);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, max_panels);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, max_chains);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, use_skills);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, fever_count);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, effected_count);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, max_percent);
		}
		
		/// <summary>
		/// Mirrors Serialize(MemoryStream) field by field, with total_score first and max_percent
		/// last.
		/// </summary>
		public void Deserialize(System.IO.MemoryStream ms) {
			total_score = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			total_turn = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			total_panel = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			total_damaged = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			boss_turn = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			max_damage = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			hp_remain_persent = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			max_panels = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			max_chains = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			use_skills = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			fever_count = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			effected_count = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			max_percent = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
