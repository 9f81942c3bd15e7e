/*
 * A response with no fields of its own: the dictionary form is an empty dictionary, and the stream
 * methods write and read nothing, so it adds no bytes to a stream.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestPostStorySeenResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		public QuestPostStorySeenResponse() {}
		public QuestPostStorySeenResponse(System.Collections.IDictionary dict) : base(dict) {
		}

		public override string ToString() {
			return "QuestPostStorySeenResponse()";
		}

		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
			};
		}
		
		public void Serialize(System.IO.MemoryStream ms) {
		}
		
		public void Deserialize(System.IO.MemoryStream ms) {
		}
	}
}
