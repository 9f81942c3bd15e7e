/*
 * A response with no fields: it passes dict to the base constructor, serializes to an empty
 * dictionary, and its stream methods neither write nor read any bytes.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestStageValidateResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		public QuestStageValidateResponse() {}
		public QuestStageValidateResponse(System.Collections.IDictionary dict) : base(dict) {
		}

		public override string ToString() {
			return "QuestStageValidateResponse()";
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
