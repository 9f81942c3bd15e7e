/*
 * Carries two optional IncentiveMaster rewards, one under stage_first_clear_incentive and one
 * under area_first_clear_incentive. Either may be absent: the dictionary constructor and
 * Serialize() both carry a null entry through as null, in both directions.
 */
namespace Peldaria {
	[System.Serializable]
	public class QuestScenarioStageResponse : IDLiteBase, Jalvezo.Common.IPhotonSerializable {
		/// <summary>
		/// ステージ初回クリア時の報酬
		/// </summary>
		public IncentiveMaster stage_first_clear_incentive;
		
		/// <summary>
		/// エリア初回クリア時の報酬
		/// </summary>
		public IncentiveMaster area_first_clear_incentive;

		public QuestScenarioStageResponse() {}
		public QuestScenarioStageResponse(IncentiveMaster stage_first_clear_incentive, IncentiveMaster area_first_clear_incentive) {
			this.stage_first_clear_incentive = stage_first_clear_incentive;
			this.area_first_clear_incentive = area_first_clear_incentive;
		}
		public QuestScenarioStageResponse(System.Collections.IDictionary dict) : base(dict) {
			// GetItem is called twice per field, once for the null test and once for the cast.
			// When the entry is null the field is set to null instead of being passed to
			// IncentiveMaster's constructor.
			stage_first_clear_incentive = GetItem(dict, "stage_first_clear_incentive") == null ? null : new IncentiveMaster((System.Collections.IDictionary)GetItem(dict, "stage_first_clear_incentive"));
			area_first_clear_incentive = GetItem(dict, "area_first_clear_incentive") == null ? null : new IncentiveMaster((System.Collections.IDictionary)GetItem(dict, "area_first_clear_incentive"));
		}

		public override string ToString() {
			return "QuestScenarioStageResponse(stage_first_clear_incentive=" + stage_first_clear_incentive + ", area_first_clear_incentive=" + area_first_clear_incentive + ")";
		}

		/// <summary>
		/// A null reward is stored as a null value under its key, which the dictionary constructor
		/// turns back into a null field.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize() {
			return new System.Collections.Generic.Dictionary<string, object> {
				{ "stage_first_clear_incentive", stage_first_clear_incentive == null ? null : stage_first_clear_incentive.Serialize() },
				{ "area_first_clear_incentive", area_first_clear_incentive == null ? null : area_first_clear_incentive.Serialize() },
			};
		}
		
		/// <summary>
		/// Writes the stage reward first and the area reward second; Deserialize reads them in that
		/// order.
		/// </summary>
		public void Serialize(System.IO.MemoryStream ms) {
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, stage_first_clear_incentive);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, area_first_clear_incentive);
		}
		
		public void Deserialize(System.IO.MemoryStream ms) {
			stage_first_clear_incentive = Jalvezo.Common.PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
			area_first_clear_incentive = Jalvezo.Common.PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
		}
	}
}
