/*
 * Carries the result of clearing a multiplayer quest stage. It includes history, mastery bonuses,
 * achieved missions, first encounters, the updated person, unlock and next-stage data, optional
 * incentives and friend ids. It can be built from values, from a parsed dictionary, or from a
 * MemoryStream. Each of those paths ends in Initialize, which resolves the achieved mission ids
 * into QuestMissionMaster rows exposed as IncentiveMissions. Serialize(MemoryStream) and
 * Deserialize must list the fields in the same order, because the stream holds no field names.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

namespace Peldaria
{
	[Serializable]
	public class MultiQuestStageClearResponse : IDLiteBase, IPhotonSerializable {
		public PersonMultiQuestHistory history;
		public List<JobMastered> master_bonuses;
		public List<int> achieved_mission_ids;
		public List<OtherPerson> first_encounters;
		public int encounter_achieved_count;
		public PrivatePerson person;
		public bool stage_unlocked;
		/// <summary>
		/// next_area and next_difficulty are nullable. The dictionary constructor uses
		/// ParseNullableInt and the stream form writes and reads them as nullable ints, so a
		/// missing value stays null through both round trips.
		/// </summary>
		public int? next_area;
		public int? next_difficulty;
		/// <summary>
		/// The three incentive fields may be null. Every serialized form checks for that before
		/// calling Serialize on them.
		/// </summary>
		public IncentiveMaster mission_comp_incentive;
		public IncentiveMaster area_first_clear_incentive;
		public IncentiveMaster stage_first_clear_incentive;
		public List<int> friend_person_ids;
		public int first_encount_summery_count;

		/// <summary>
		/// Leaves IncentiveMissions null because Initialize is not called. Deserialize calls it
		/// after filling the fields.
		/// </summary>
		public MultiQuestStageClearResponse() {
		}

		public MultiQuestStageClearResponse(PersonMultiQuestHistory history, List<JobMastered> master_bonuses, List<int> achieved_mission_ids, List<OtherPerson> first_encounters, int encounter_achieved_count , PrivatePerson person, bool stage_unlocked, int? next_area, int? next_difficulty, IncentiveMaster mission_comp_incentive, IncentiveMaster area_first_clear_incentive, IncentiveMaster stage_first_clear_incentive, List<int> friend_person_ids , int first_encount_summery_count) {
			this.history = history;
			this.master_bonuses = master_bonuses;
			this.achieved_mission_ids = achieved_mission_ids;
			this.first_encounters = first_encounters;
			this.encounter_achieved_count = encounter_achieved_count;
			this.person = person;
			this.stage_unlocked = stage_unlocked;
			this.next_area = next_area;
			this.next_difficulty = next_difficulty;
			this.mission_comp_incentive = mission_comp_incentive;
			this.area_first_clear_incentive = area_first_clear_incentive;
			this.stage_first_clear_incentive = stage_first_clear_incentive;
			this.friend_person_ids = friend_person_ids;
			this.first_encount_summery_count = first_encount_summery_count;
			// Runs last because Initialize reads achieved_mission_ids, which must already be
			// assigned.
			this.Initialize();
		}

		public MultiQuestStageClearResponse(IDictionary dict) : base(dict) {
			history = new PersonMultiQuestHistory((IDictionary)GetItem(dict, "history"));
			master_bonuses = GetList<JobMastered>(dict, "master_bonuses", o => new JobMastered((IDictionary)o));
			// Each list element is converted with ParseInt, so the list holds ints whatever
			// numeric type the parsed data used.
			achieved_mission_ids = GetList<int>(dict, "achieved_mission_ids", o => ParseInt(o));
			first_encounters = GetList<OtherPerson>(dict, "first_encounters", o => new OtherPerson((IDictionary)o));
			encounter_achieved_count = ParseInt(GetItem(dict, "encounter_achieved_count"));
			person = new PrivatePerson((IDictionary)GetItem(dict, "person"));
			stage_unlocked = ParseBool(GetItem(dict, "stage_unlocked"));
			next_area = ParseNullableInt(GetItem(dict, "next_area"));
			next_difficulty = ParseNullableInt(GetItem(dict, "next_difficulty"));
			// GetItem is checked first so a missing or null incentive gives a null field instead
			// of constructing IncentiveMaster from null. GetItem is then called a second time for
			// the actual value.
			mission_comp_incentive = GetItem(dict, "mission_comp_incentive") == null ? null : new IncentiveMaster((IDictionary)GetItem(dict, "mission_comp_incentive"));
			area_first_clear_incentive = GetItem(dict, "area_first_clear_incentive") == null ? null : new IncentiveMaster((IDictionary)GetItem(dict, "area_first_clear_incentive"));
			stage_first_clear_incentive = GetItem(dict, "stage_first_clear_incentive") == null ? null : new IncentiveMaster((IDictionary)GetItem(dict, "stage_first_clear_incentive"));
			friend_person_ids = GetList<int>(dict, "friend_person_ids", o => ParseInt(o));
			first_encount_summery_count = ParseInt(GetItem(dict, "first_encount_summery_count"));
			// Same as the value constructor: the mission lookup needs achieved_mission_ids, which
			// is parsed above.
			this.Initialize();
		}
		/// <summary>
		/// Not part of any serialized form. It is rebuilt from achieved_mission_ids each time
		/// Initialize runs, so only the ids travel over the wire.
		/// </summary>
		public List<QuestMissionMaster> IncentiveMissions { get; private set; }

		/// <summary>
		/// Opens a QuestMissionMasterConnection, looks up the master rows for achieved_mission_ids,
		/// and copies them into a list with ToList. The list is built inside the using block,
		/// before the connection is disposed.
		/// </summary>
		private void Initialize() {
			using (var missionDb = new QuestMissionMasterConnection()) {
				IncentiveMissions = missionDb.GetByIds(achieved_mission_ids).ToList();
			}
		}

		public override string ToString () {
			return "MultiQuestStageClearResponse(history=" + history + ", master_bonuses=" + master_bonuses + ", achieved_mission_ids=" + achieved_mission_ids + ", first_encounters=" + first_encounters + ", encounter_achieved_count=" + encounter_achieved_count +", person=" + person + ", stage_unlocked=" + stage_unlocked + ", next_area=" + next_area + ", next_difficulty=" + next_difficulty + ", mission_comp_incentive=" + mission_comp_incentive + ", area_first_clear_incentive=" + area_first_clear_incentive + ", stage_first_clear_incentive=" + stage_first_clear_incentive + ", friend_person_ids=" + friend_person_ids + ", first_encount_summery_count=" + first_encount_summery_count + ")";
		}

		/// <summary>
		/// The two int lists are stored as the list objects themselves, while nested objects are
		/// converted through their own Serialize or SerializeList.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>( ){
				{"history", history.Serialize()},
				{"master_bonuses", SerializeList(master_bonuses)},
				{"achieved_mission_ids", achieved_mission_ids},
				{"first_encounters", SerializeList(first_encounters)},
				{"encounter_achieved_count", encounter_achieved_count},
				{"person", person.Serialize()},
				{"stage_unlocked", stage_unlocked},
				{"next_area", next_area},
				{"next_difficulty", next_difficulty},
				{"mission_comp_incentive", mission_comp_incentive == null ? null : mission_comp_incentive.Serialize()},
				{"area_first_clear_incentive", area_first_clear_incentive == null ? null : area_first_clear_incentive.Serialize()},
				{"stage_first_clear_incentive", stage_first_clear_incentive == null ? null : stage_first_clear_incentive.Serialize()},
				{"friend_person_ids", friend_person_ids},	
				{"first_encount_summery_count" , first_encount_summery_count}
				};
		}

		#region IPhotonSerializable implementation
		/// <summary>
		/// Write order defines the stream layout. Lists of objects use WriteClassList and lists of
		/// ints use WriteValueList, and Deserialize must pair each call with the matching Read
		/// method.
		/// </summary>
		public void Serialize (MemoryStream ms)
		{
            PhotonSerializeUtil.Write(ms, history);
            PhotonSerializeUtil.WriteClassList(ms, master_bonuses);
            PhotonSerializeUtil.WriteValueList(ms, achieved_mission_ids);
            PhotonSerializeUtil.WriteClassList(ms, first_encounters);
            PhotonSerializeUtil.Write(ms, encounter_achieved_count);
            PhotonSerializeUtil.Write(ms, person);
            PhotonSerializeUtil.Write(ms, stage_unlocked);
            PhotonSerializeUtil.Write(ms, next_area);
            PhotonSerializeUtil.Write(ms, next_difficulty);
            PhotonSerializeUtil.Write(ms, mission_comp_incentive);
            PhotonSerializeUtil.Write(ms, area_first_clear_incentive);
            PhotonSerializeUtil.Write(ms, stage_first_clear_incentive);
            PhotonSerializeUtil.WriteValueList(ms, friend_person_ids);	
            PhotonSerializeUtil.Write(ms, first_encount_summery_count);
		}

		/// <summary>
		/// Mirrors Serialize(MemoryStream) field by field. A mismatched type or order reads the
		/// wrong bytes for every following field.
		/// </summary>
		public void Deserialize (MemoryStream ms)
		{
            history = PhotonSerializeUtil.ReadClass<PersonMultiQuestHistory>(ms);
            master_bonuses = PhotonSerializeUtil.ReadClassList<JobMastered>(ms);
            achieved_mission_ids = PhotonSerializeUtil.ReadValueList<int>(ms);
            first_encounters = PhotonSerializeUtil.ReadClassList<OtherPerson>(ms);
            encounter_achieved_count = PhotonSerializeUtil.ReadInt(ms);
            person = PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
            stage_unlocked = PhotonSerializeUtil.ReadBool(ms);
            next_area = PhotonSerializeUtil.ReadNullable<int>(ms);
            next_difficulty = PhotonSerializeUtil.ReadNullable<int>(ms);
            mission_comp_incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            area_first_clear_incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            stage_first_clear_incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            friend_person_ids = PhotonSerializeUtil.ReadValueList<int>(ms);
            first_encount_summery_count = PhotonSerializeUtil.ReadInt(ms);
            // The stream does not carry IncentiveMissions, so it is recomputed from the freshly
            // read mission ids.
            Initialize();
		}
		#endregion
	}
}
