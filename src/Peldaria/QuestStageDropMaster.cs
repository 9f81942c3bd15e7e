/*
 * Holds one reward as an IncentiveContent and converts it to and from a dictionary and a
 * MemoryStream.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestStageDropMaster : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		public IncentiveContent incentive;

		public QuestStageDropMaster() {}
		public QuestStageDropMaster(IncentiveContent incentive) {
			this.incentive = incentive;
		}
		public QuestStageDropMaster(System.Collections.IDictionary dict) {
			incentive = new IncentiveContent((System.Collections.IDictionary)GetItem(dict, "incentive"));
		}

		public override string ToString() {
			return "QuestStageDropMaster(incentive=" + incentive + ")";
		}

		/// <summary>
		/// Calls incentive.Serialize() directly, so incentive must be set before this runs. After
		/// the empty constructor it is null until it is assigned.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
				{ "incentive", incentive.Serialize() },
			};
		}
		
		public void Serialize(System.IO.MemoryStream ms) {
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, incentive);
		}
		
		public void Deserialize(System.IO.MemoryStream ms) {
			incentive = Jalvezo.Common.PhotonSerializeUtil.ReadClass<IncentiveContent>(ms);
		}
	}
}
