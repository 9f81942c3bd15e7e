/*
 * Carries two lists of RankingPerson, top_result and nearly_result, and converts them to and from
 * a dictionary and a MemoryStream. RankingPerson's constructor builds each element from its own
 * dictionary, and each list is written to the stream as a class list.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestStageWorldRankingResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		/// <summary>
		/// 値:RankingPerson
		/// </summary>
		public System.Collections.Generic.List<RankingPerson> top_result;
		
		/// <summary>
		/// 値:RankingPerson
		/// </summary>
		public System.Collections.Generic.List<RankingPerson> nearly_result;

		public QuestStageWorldRankingResponse() {}
		public QuestStageWorldRankingResponse(System.Collections.Generic.List<RankingPerson> top_result, System.Collections.Generic.List<RankingPerson> nearly_result) {
			this.top_result = top_result;
			this.nearly_result = nearly_result;
		}
		/// <summary>
		/// Both lists are read with the same element converter, so only their keys tell them apart.
		/// </summary>
		public QuestStageWorldRankingResponse(System.Collections.IDictionary dict) : base(dict) {
			top_result = GetList<RankingPerson>(dict, "top_result", (object o) => new RankingPerson((System.Collections.IDictionary)o));
			nearly_result = GetList<RankingPerson>(dict, "nearly_result", (object o) => new RankingPerson((System.Collections.IDictionary)o));
		}

		public override string ToString() {
			return "QuestStageWorldRankingResponse(top_result=" + top_result + ", nearly_result=" + nearly_result + ")";
		}

		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
				{ "top_result", SerializeList<RankingPerson>(top_result) },
				{ "nearly_result", SerializeList<RankingPerson>(nearly_result) },
			};
		}
		
		/// <summary>
		/// Writes top_result before nearly_result, and Deserialize depends on that order because
		/// the stream has no keys. Both lists have the same element type, so a swap in only one
		/// method would not show up as a type error.
		/// </summary>
		public void Serialize(System.IO.MemoryStream ms) {
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, top_result);
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, nearly_result);
		}
		
		public void Deserialize(System.IO.MemoryStream ms) {
			top_result = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<RankingPerson>(ms);
			nearly_result = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<RankingPerson>(ms);
		}
	}
}
