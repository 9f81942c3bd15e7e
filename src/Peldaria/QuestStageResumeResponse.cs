/*
 * Holds the data returned for resuming a quest stage: the start info, the partner character,
 * counters and ids, a result text and a friend flag. It converts to and from a dictionary and a
 * MemoryStream. The two nested objects go through their own Serialize methods and constructors,
 * while the scalar fields use the matching Parse or Read helpers. In the stream form, ids of
 * different types sit next to each other, so the Read call at each position must match the Write
 * type used there.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestStageResumeResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		/// <summary>
		/// スタート情報
		/// </summary>
		public QuestStageStartInfo start_info;
		
		/// <summary>
		/// パートナーキャラのステータス
		/// </summary>
		public PersonCharacter partner_character;
		
		public int continue_count;
		
		public int battle_id;
		public long party_id;
		
		/// <summary>
		/// セッション番号
		/// </summary>
		public long session_id;
		
		/// <summary>
		/// リザルト計算のために情報暗号化したテキスト
		/// </summary>
		public string result;
		
		public bool is_friend;

		public QuestStageResumeResponse() {}
		public QuestStageResumeResponse(QuestStageStartInfo start_info, PersonCharacter partner_character, int continue_count, int battle_id, long party_id, long session_id, string result, bool is_friend) {
			this.start_info = start_info;
			this.partner_character = partner_character;
			this.continue_count = continue_count;
			this.battle_id = battle_id;
			this.party_id = party_id;
			this.session_id = session_id;
			this.result = result;
			this.is_friend = is_friend;
		}
		/// <summary>
		/// Builds the nested objects first from their sub-dictionaries, then the scalars. battle_id
		/// is parsed as an int, while party_id and session_id are parsed as longs, matching their
		/// field types.
		/// </summary>
		public QuestStageResumeResponse(System.Collections.IDictionary dict) : base(dict) {
			start_info = new QuestStageStartInfo((System.Collections.IDictionary)GetItem(dict, "start_info"));
			partner_character = new PersonCharacter((System.Collections.IDictionary)GetItem(dict, "partner_character"));
			continue_count = ParseInt(GetItem(dict, "continue_count"));
			battle_id = ParseInt(GetItem(dict, "battle_id"));
			party_id = ParseLong(GetItem(dict, "party_id"));
			session_id = ParseLong(GetItem(dict, "session_id"));
			result = ParseString(GetItem(dict, "result"));
			is_friend = ParseBool(GetItem(dict, "is_friend"));
		}

		public override string ToString() {
			return "QuestStageResumeResponse(start_info=" + start_info + ", partner_character=" + partner_character + ", continue_count=" + continue_count + ", battle_id=" + battle_id + ", party_id=" + party_id + ", session_id=" + session_id + ", result=" + result + ", is_friend=" + is_friend + ")";
		}

		/// <summary>
		/// Calls Serialize on start_info and partner_character directly, so both must be non-null
		/// here.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
				{ "start_info", start_info.Serialize() },
				{ "partner_character", partner_character.Serialize() },
				{ "continue_count", continue_count },
				{ "battle_id", battle_id },
				{ "party_id", party_id },
				{ "session_id", session_id },
				{ "result", result },
				{ "is_friend", is_friend },
			};
		}
		
		/// <summary>
		/// The order on the wire is start_info, partner_character, continue_count, battle_id (int),
		/// party_id and session_id (long), result (string), then is_friend (bool). Deserialize
		/// reads the same sequence. Swapping battle_id and party_id in only one of the two methods
		/// would read a long where an int was written.
		/// </summary>
		public void Serialize(System.IO.MemoryStream ms) {
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, start_info);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, partner_character);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, continue_count);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, battle_id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, party_id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, session_id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, result);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, is_friend);
		}
		
		/// <summary>
		/// Reads the nested classes back through ReadClass and each scalar through the Read helper
		/// for its field type, in the order Serialize(MemoryStream) used.
		/// </summary>
		public void Deserialize(System.IO.MemoryStream ms) {
			start_info = Jalvezo.Common.PhotonSerializeUtil.ReadClass<QuestStageStartInfo>(ms);
			partner_character = Jalvezo.Common.PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
			continue_count = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			battle_id = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			party_id = Jalvezo.Common.PhotonSerializeUtil.ReadLong(ms);
			session_id = Jalvezo.Common.PhotonSerializeUtil.ReadLong(ms);
			result = Jalvezo.Common.PhotonSerializeUtil.ReadString(ms);
			is_friend = Jalvezo.Common.PhotonSerializeUtil.ReadBool(ms);
		}
	}
}
