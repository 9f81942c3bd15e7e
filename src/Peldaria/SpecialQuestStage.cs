/*
 * Holds one special quest stage: its master data, a challenge state and per-mission status. It can
 * be built from values, from a parsed dictionary, or from a byte stream through
 * PhotonSerializeUtil. Each of those paths ends in Initialize, which looks up the stage's constant
 * master by area id, stage id and the special difficulty. ConstMaster is written by neither
 * Serialize method and is rebuilt on every load; the empty constructor leaves it null until
 * Deserialize runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
	[System.Serializable]
	public class SpecialQuestStage : IDLiteBase, IPhotonSerializable
	{
		public SpecialQuestStageMaster master;
		public ChallengeState challenge_state;
		public List<QuestMission> mission_status_list;

		// Empty constructor for serialization.
		public SpecialQuestStage ()
		{
		}

		public SpecialQuestStage (
			SpecialQuestStageMaster master,
			ChallengeState challenge_state,
			List<QuestMission> mission_status_list
		)
		{
			this.master = master;
			this.challenge_state = challenge_state;
			this.mission_status_list = mission_status_list;
			Initialize ();
		}
		
		public SpecialQuestStage (IDictionary dict)
		{
			// master must be assigned before Initialize runs, since the lookup reads
			// master.special_area_id and master.id.
			this.master = new SpecialQuestStageMaster ((IDictionary)GetItem (dict, "master"));
			this.challenge_state = (ChallengeState)ParseInt (GetItem (dict, "challenge_state"));
			this.mission_status_list = GetList<QuestMission> (dict, "mission_status_list", (o) => new QuestMission ((IDictionary)o));
			Initialize ();
		}

		public QuestStageConstMaster ConstMaster {get; private set; }

		private void Initialize ()
		{
			using (var connection = new QuestStageConstMasterConnection ()) {
				ConstMaster = connection.GetByGeo (master.special_area_id, master.id, DifficultyCode.special);
			}
		}

		public override string ToString ()
		{
			return
				"SpecialQuestStage(" +
				"master=" + master + ", " +
				"challenge_state=" + challenge_state + ", " +
				"mission_status_list=" + mission_status_list +
			")";
		}

		public override Dictionary<string, object> Serialize ()
		{
			return new Dictionary<string, object> () {
		{"master", this.master.Serialize ()}, 
		{"challenge_state", (int)this.challenge_state}, 
		{"mission_status_list", IDLiteBase.SerializeList (this.mission_status_list)}		};
		}
		// Serialization

		public void Serialize (MemoryStream ms)
		{
			// Field order here must match the read order in Deserialize below; reordering either
			// side misreads every field after the change.
			PhotonSerializeUtil.Write (ms, this.master);
			PhotonSerializeUtil.Write (ms, this.challenge_state);
			PhotonSerializeUtil.WriteClassList (ms, this.mission_status_list);
		}

		public void Deserialize (MemoryStream ms)
		{
			this.master = PhotonSerializeUtil.ReadClass<SpecialQuestStageMaster> (ms);
			this.challenge_state = PhotonSerializeUtil.ReadEnum<ChallengeState > (ms);
			this.mission_status_list = PhotonSerializeUtil.ReadClassList<QuestMission> (ms);
			Initialize ();
		}
	}
}
