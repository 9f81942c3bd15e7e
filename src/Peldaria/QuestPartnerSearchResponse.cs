/*
 * Carries three lists of SimplePerson (dummy_persons, friends and partners) as a dictionary or as
 * a MemoryStream byte sequence. The dictionary constructor passes dict to the base constructor
 * before filling the lists, and SimplePerson's constructor builds each element from its own
 * dictionary.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestPartnerSearchResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		/// <summary>
		/// 値:SimplePerson
		/// </summary>
		public System.Collections.Generic.List<SimplePerson> dummy_persons;
		
		/// <summary>
		/// 値:SimplePerson
		/// </summary>
		public System.Collections.Generic.List<SimplePerson> friends;
		
		/// <summary>
		/// 値:SimplePerson
		/// </summary>
		public System.Collections.Generic.List<SimplePerson> partners;

		public QuestPartnerSearchResponse() {}
		public QuestPartnerSearchResponse(System.Collections.Generic.List<SimplePerson> dummy_persons, System.Collections.Generic.List<SimplePerson> friends, System.Collections.Generic.List<SimplePerson> partners) {
			this.dummy_persons = dummy_persons;
			this.friends = friends;
			this.partners = partners;
		}
		public QuestPartnerSearchResponse(System.Collections.IDictionary dict) : base(dict) {
			dummy_persons = GetList<SimplePerson>(dict, "dummy_persons", (object o) => new SimplePerson((System.Collections.IDictionary)o));
			friends = GetList<SimplePerson>(dict, "friends", (object o) => new SimplePerson((System.Collections.IDictionary)o));
			partners = GetList<SimplePerson>(dict, "partners", (object o) => new SimplePerson((System.Collections.IDictionary)o));
		}

		public override string ToString() {
			return "QuestPartnerSearchResponse(dummy_persons=" + dummy_persons + ", friends=" + friends + ", partners=" + partners + ")";
		}

		/// <summary>
		/// Each list goes out through SerializeList under the same key the dictionary constructor
		/// reads it from.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
				{ "dummy_persons", SerializeList<SimplePerson>(dummy_persons) },
				{ "friends", SerializeList<SimplePerson>(friends) },
				{ "partners", SerializeList<SimplePerson>(partners) },
			};
		}
		
		/// <summary>
		/// The three lists are written one after another with no names, and all three have the same
		/// element type. Their order is therefore the only thing that keeps friends from being read
		/// as dummy_persons, and Deserialize reads them in this same order.
		/// </summary>
		public void Serialize(System.IO.MemoryStream ms) {
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, dummy_persons);
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, friends);
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, partners);
		}
		
		public void Deserialize(System.IO.MemoryStream ms) {
			dummy_persons = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<SimplePerson>(ms);
			friends = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<SimplePerson>(ms);
			partners = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<SimplePerson>(ms);
		}
	}
}
