/*
 * Describes a record by id, character_m_id, an embedded JobMaster, level and luck, and converts it
 * to and from a dictionary and a binary stream. id is the one long field, so the dictionary path
 * uses ParseLong and the stream path uses ReadLong for it. Reading it as an int on one side would
 * misread the stream.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class CharacterTemp : IDLiteBase, IPhotonSerializable {
		
		public long id;
		public int character_m_id;
		public JobMaster job_m;
		public int level;
		public int luck;

		public CharacterTemp () {
		}
		
		public CharacterTemp (long id, int character_m_id, JobMaster job_m, int level, int luck){
			this.id = id;
			this.character_m_id = character_m_id;
			this.job_m = job_m;
			this.level = level;
			this.luck = luck;
		}
		
		/// <summary>
		/// Unlike the response classes, this constructor does not pass dict to the base
		/// constructor, and it wraps job_m without a null check.
		/// </summary>
		public CharacterTemp(IDictionary dict) {
			this.id = ParseLong(GetItem(dict, "id"));
			this.character_m_id = ParseInt(GetItem(dict, "character_m_id"));
			this.job_m = new JobMaster((IDictionary) GetItem(dict, "job_m"));
			this.level = ParseInt(GetItem(dict, "level"));
			this.luck = ParseInt(GetItem(dict, "luck"));
		}
		
		public override string ToString () {
    		return "CharacterTemp(id=" + this.id + ", character_m_id=" + this.character_m_id + ", job_m=" + this.job_m + ", level=" + this.level + ", luck=" + this.luck + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"id", this.id},
				{"character_m_id", this.character_m_id},
				{"job_m", this.job_m.Serialize()},
				{"level", this.level},
				{"luck", this.luck},
			};
		}

		/// <summary>
		/// The order is id (long), character_m_id, job_m, level, luck, and Deserialize reads the
		/// same sequence.
		/// </summary>
		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, this.id);
			PhotonSerializeUtil.Write(ms, this.character_m_id);
			PhotonSerializeUtil.Write(ms, this.job_m);
			PhotonSerializeUtil.Write(ms, this.level);
			PhotonSerializeUtil.Write(ms, this.luck);
		}

		public void Deserialize(MemoryStream ms) {
			this.id = PhotonSerializeUtil.ReadLong(ms);
			this.character_m_id = PhotonSerializeUtil.ReadInt(ms);
			this.job_m = PhotonSerializeUtil.ReadClass<JobMaster>(ms);
			this.level = PhotonSerializeUtil.ReadInt(ms);
			this.luck = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
