/*
 * Describes one special quest stage: id, area id, mission ids, experience reward, a completion
 * incentive and a ticket cost. Both value-taking constructors and Deserialize finish with
 * Initialize. Initialize loads the mission masters for the listed ids and copies the multiplay,
 * single and scenario flags from the constant master for this area, stage and the special
 * difficulty. The display name is in neither serialized form and is fetched only when SubTitle is
 * first read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
	[System.Serializable]
	public class SpecialQuestStageMaster : IDLiteBase, IPhotonSerializable
	{
		/// <summary>
		/// No constructor sets this field, so it starts null and is filled by SubTitle; ToString
		/// and both Serialize methods leave it out.
		/// </summary>
		public string name;
		public int id;
		public List<int> mission_id_list;
		public int special_area_id;
		public int person_exp;
		public IncentiveMaster mission_comp_incentive;
		public int ticket_use_amount;

		// Empty constructor for serialization.
		public SpecialQuestStageMaster ()
		{
		}

		public SpecialQuestStageMaster (
			int id,
			List<int> mission_id_list,
			int special_area_id,
			int person_exp,
			IncentiveMaster mission_comp_incentive,
			int ticket_use_amount
		)
		{
			this.id = id;
			this.mission_id_list = mission_id_list;
			this.special_area_id = special_area_id;
			this.person_exp = person_exp;
			this.mission_comp_incentive = mission_comp_incentive;
			this.ticket_use_amount = ticket_use_amount;
			Initialize ();
		}
		
		public SpecialQuestStageMaster (IDictionary dict)
		{
			this.id = ParseInt (GetItem (dict, "id"));
			this.mission_id_list = GetList<int> (dict, "mission_id_list", (o) => ParseInt (o));
			this.special_area_id = ParseInt (GetItem (dict, "special_area_id"));
			this.person_exp = ParseInt (GetItem (dict, "person_exp"));
			this.mission_comp_incentive = new IncentiveMaster ((IDictionary)GetItem (dict, "mission_comp_incentive"));
			this.ticket_use_amount = ParseInt (GetItem (dict, "ticket_use_amount"));
			Initialize ();
		}

		public DifficultyCode DifficultyCode { get { return DifficultyCode.special; } }
		/// <summary>
		/// Looks the name up on first read and stores it in name, so later reads skip the database.
		/// If the looked-up name is null, the lookup repeats on each read.
		/// </summary>
		public string SubTitle {
			get {
				if (name == null) {
					using (var connection = new QuestStageModelMasterConnection ()) {
						var model = connection.GetByIds (special_area_id, id);
						name = model.Name;
					}
				}
				return name;
			}
		}
		public List<QuestMissionMaster> Missions { get; private set; }
		public bool IsMultiOnlty { get; private set; }
		public bool IsSingleOnly { get; private set; }
		public bool IsScenarioOnly { get; private set; }

		/// <summary>
		/// Opens two connections on each call, so every construction and every Deserialize costs
		/// two database lookups. ToList runs inside the first using block, so the missions are read
		/// while that connection is still open.
		/// </summary>
		private void Initialize ()
		{
			using (var connection = new QuestMissionMasterConnection ()) {
				this.Missions = connection.GetByIds (mission_id_list).ToList ();
			}
			using (var connection = new QuestStageConstMasterConnection ()) {
				var master = connection.GetByGeo (special_area_id, id, DifficultyCode.special);
				IsMultiOnlty = master.multiplay_only;
				IsSingleOnly = master.single_only;
				IsScenarioOnly = master.scenario_only;
			}
		}

		public override string ToString ()
		{
			return
				"SpecialQuestStageMaster(" +
				"id=" + id + ", " +
				"mission_id_list=" + mission_id_list + ", " +
				"special_area_id=" + special_area_id + ", " +
				"person_exp=" + person_exp + ", " +
				"mission_comp_incentive=" + mission_comp_incentive + ", " +
				"ticket_use_amount=" + ticket_use_amount +
			")";
		}

		public override Dictionary<string, object> Serialize ()
		{
			// mission_id_list goes in as the same list object, so later changes to the list show
			// in this dictionary.
			return new Dictionary<string, object> () {
		{"id", this.id}, 
		{"mission_id_list", this.mission_id_list}, 
		{"special_area_id", this.special_area_id}, 
		{"person_exp", this.person_exp}, 
		{"mission_comp_incentive", this.mission_comp_incentive.Serialize ()}, 
		{"ticket_use_amount", this.ticket_use_amount}		};
		}
		// Serialization

		public void Serialize (MemoryStream ms)
		{
			PhotonSerializeUtil.Write (ms, this.id);
			PhotonSerializeUtil.WriteValueList (ms, this.mission_id_list);
			PhotonSerializeUtil.Write (ms, this.special_area_id);
			PhotonSerializeUtil.Write (ms, this.person_exp);
			PhotonSerializeUtil.Write (ms, this.mission_comp_incentive);
			PhotonSerializeUtil.Write (ms, this.ticket_use_amount);
		}

		/// <summary>
		/// Reads fields in the order Serialize writes them, then reruns Initialize so Missions and
		/// the flags match the new ids. name is not reset, so a value cached earlier by SubTitle
		/// remains.
		/// </summary>
		public void Deserialize (MemoryStream ms)
		{
			this.id = PhotonSerializeUtil.ReadInt (ms);
			this.mission_id_list = PhotonSerializeUtil.ReadValueList<int > (ms);
			this.special_area_id = PhotonSerializeUtil.ReadInt (ms);
			this.person_exp = PhotonSerializeUtil.ReadInt (ms);
			this.mission_comp_incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster> (ms);
			this.ticket_use_amount = PhotonSerializeUtil.ReadInt (ms);
			Initialize ();
		}
	}
}
