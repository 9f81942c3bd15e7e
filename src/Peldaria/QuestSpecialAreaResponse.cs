/*
 * Wraps a single list of PersonSpecialQuestArea under the key event_all and converts it to and
 * from a dictionary and a MemoryStream. PersonSpecialQuestArea's constructor builds each element
 * from its own dictionary; in the stream form the list is written and read as a class list.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestSpecialAreaResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		/// <summary>
		/// 値:PersonSpecialQuestArea
		/// </summary>
		public System.Collections.Generic.List<PersonSpecialQuestArea> event_all;

		public QuestSpecialAreaResponse() {}
		public QuestSpecialAreaResponse(System.Collections.Generic.List<PersonSpecialQuestArea> event_all) {
			this.event_all = event_all;
		}
		public QuestSpecialAreaResponse(System.Collections.IDictionary dict) : base(dict) {
			event_all = GetList<PersonSpecialQuestArea>(dict, "event_all", (object o) => new PersonSpecialQuestArea((System.Collections.IDictionary)o));
		}

		public override string ToString() {
			return "QuestSpecialAreaResponse(event_all=" + event_all + ")";
		}

		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
				{ "event_all", SerializeList<PersonSpecialQuestArea>(event_all) },
			};
		}
		
		/// <summary>
		/// The stream holds only this one list, so Deserialize reads it straight back with
		/// ReadClassList.
		/// </summary>
		public void Serialize(System.IO.MemoryStream ms) {
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, event_all);
		}
		
		public void Deserialize(System.IO.MemoryStream ms) {
			event_all = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<PersonSpecialQuestArea>(ms);
		}
	}
}
