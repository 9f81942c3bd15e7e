/*
 * Describes a character paired with a job, received as direct arguments, a dictionary or a Photon
 * stream. Each of these three paths resolves the character, parameter, job model and character-job
 * model masters from local connections. Only character_m_id and job_m are serialized, and the
 * derived masters are rebuilt by Initialize after reading.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using System.Collections;

namespace Peldaria
{
	[System.Serializable]
	public class GachaCharacter : IDLiteBase, IPhotonSerializable {
		public int character_m_id;
		public JobMaster job_m;

	    public CharacterMaster master { get; private set; }
	    public CharacterParameterMaster parameter { get; private set; }
	    public JobModelMaster JobModelMaster { get; private set; }
	    public CharacterJobModelMaster CharaJobMaster { get; private set; }

	    public GachaCharacter() {}

		public GachaCharacter(int character_m_id, JobMaster job_m)
		{
			this.character_m_id = character_m_id;
			this.job_m = job_m;
			Initialize();
		}

		public GachaCharacter(IDictionary dict)
		{
			character_m_id = ParseInt(GetItem(dict, "character_m_id"));
			job_m = new JobMaster((IDictionary)GetItem(dict, "job_m"));
			Initialize();
		}

		/// <summary>
		/// Needs character_m_id and job_m set first, since every lookup uses them, and a null job_m
		/// throws on job_m.id. Each connection is disposed right after its single lookup.
		/// </summary>
		private void Initialize()
		{
			using (var masterConn = new CharacterMasterConnection())
				master = masterConn.GetById(character_m_id);

			using (var paramConn = new CharacterParameterMasterConnection())
				parameter = paramConn.GetById(character_m_id, job_m.id);

            using (var jobModelConn = new JobModelMasterConnection())
                JobModelMaster = jobModelConn.GetById(job_m.id);

            using (var conn = new CharacterJobModelMasterConnection())
                CharaJobMaster = conn.GetByIds(character_m_id, job_m.id);
        }

		public override string ToString()
		{
			return "GachaCharacter(character_m_id=" + character_m_id + ", job_m=" + job_m + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			var dict = new Dictionary<string, object>();
		    dict["character_m_id"] = character_m_id;
		    dict["job_m"] = job_m.Serialize();
		    return dict;
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, character_m_id);
			PhotonSerializeUtil.Write(ms, job_m);
		}
		
		public void Deserialize(System.IO.MemoryStream ms)
		{
			character_m_id = PhotonSerializeUtil.ReadInt(ms);
			// Initialize must follow the reads, because the derived masters are not part of the
			// stream.
			job_m = PhotonSerializeUtil.ReadClass<JobMaster>(ms);
			Initialize();
		}
	}
}
