/*
 * Carries one PrivatePerson under the key person and converts it to and from a dictionary and a
 * MemoryStream.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestStageFailedResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		public PrivatePerson person;

		public QuestStageFailedResponse() {}
		public QuestStageFailedResponse(PrivatePerson person) {
			this.person = person;
		}
		/// <summary>
		/// The base constructor receives dict first; person is then built from the dictionary
		/// stored under the person key.
		/// </summary>
		public QuestStageFailedResponse(System.Collections.IDictionary dict) : base(dict) {
			person = new PrivatePerson((System.Collections.IDictionary)GetItem(dict, "person"));
		}

		public override string ToString() {
			return "QuestStageFailedResponse(person=" + person + ")";
		}

		/// <summary>
		/// Calls person.Serialize() without a null test, so person must be non-null; an object made
		/// with the empty constructor needs person assigned first.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
				{ "person", person.Serialize() },
			};
		}
		
		public void Serialize(System.IO.MemoryStream ms) {
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, person);
		}
		
		public void Deserialize(System.IO.MemoryStream ms) {
			person = Jalvezo.Common.PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
		}
	}
}
