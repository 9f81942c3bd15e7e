/*
 * Represents a job owned for one character, with its level, experience, luck, status and arousal
 * skills. It can be built from arguments, from a parsed dictionary, or by reading a
 * PhotonSerializeUtil stream, and each of these paths ends in Initialize, which loads
 * character_parameter from the database. The Atk, Hp and experience properties delegate to
 * JobUtil, and JobModel is fetched lazily and cached. Serialize writes the dictionary keys the
 * dictionary constructor reads, and the stream methods must write and read fields in the same
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;
using IO = System.IO;

namespace Peldaria
{
    [Serializable]
    public class Job : IDLiteBase, IPhotonSerializable
    {
        /// <summary>
        /// Cache for JobModel; it is public but neither serialization includes it.
        /// </summary>
        public JobModelMaster jobModelMaster;

        public int character_m_id;
        public JobMaster master;
        public int exp;
        public int level;
        public int luck;
        public bool is_levelmax;
        public int next_level_exp;
        public JobStatus status;
        public long? created_at;
        public List<JobArousalSkill> arousal_skills;

        /// <summary>
        /// Does not call Initialize, so character_parameter stays null until Deserialize fills the
        /// fields and loads it.
        /// </summary>
        public Job()
        {
        }

        public Job(int character_m_id, JobMaster master, int exp, int level, int luck, bool is_levelmax, int next_level_exp, JobStatus status, long? created_at, List<JobArousalSkill> arousal_skills)
        {
            this.character_m_id = character_m_id;
            this.master = master;
            this.exp = exp;
            this.level = level;
            this.luck = luck;
            this.is_levelmax = is_levelmax;
            this.next_level_exp = next_level_exp;
            this.status = status;
            this.created_at = created_at;
            this.arousal_skills = arousal_skills;

            // Initialize reads master.id, so master must be set before this point.
            Initialize();
        }

        public Job(IDictionary dict)
        {
            character_m_id = ParseInt(GetItem(dict, "character_m_id"));
            // master arrives as a nested dictionary and is parsed by JobMaster's own constructor.
            master = new JobMaster((IDictionary)GetItem(dict, "master"));
            exp = ParseInt(GetItem(dict, "exp"));
            level = ParseInt(GetItem(dict, "level"));
            luck = ParseInt(GetItem(dict, "luck"));
            is_levelmax = ParseBool(GetItem(dict, "is_levelmax"));
            next_level_exp = ParseInt(GetItem(dict, "next_level_exp"));
            // status is sent as an integer and cast to the enum, matching the (int) cast used in
            // Serialize.
            status = (JobStatus)ParseInt(GetItem(dict, "status"));
            created_at = ParseNullableLong(GetItem(dict, "created_at"));
            // Each element of arousal_skills is itself a dictionary parsed into a JobArousalSkill.
            arousal_skills = GetList(dict, "arousal_skills", o => new JobArousalSkill((IDictionary)o));

            Initialize();
        }

        public int Atk
        {
            get
            {
                return JobUtil.CalcAtk(this);
            }
        }

        public int Hp
        {
            get
            {
                return JobUtil.CalcHp(this);
            }
        }

        public int ExpOfUntilNextLv
        {
            get
            {
                return JobUtil.CalcExpOfUntilNextLv(this);
            }
        }

        public float CurrentExpProgress
        {
            get
            {
                return JobUtil.CalcProgressOfUntilNextLevel(this);
            }
        }

        public JobModelMaster JobModel
        {
            get
            {
                // The lookup is cached only when it returns non-null; a null result is queried
                // again on the next read.
                if (jobModelMaster == null)
                {
                    using (var jmMc = new JobModelMasterConnection())
                    {
                        jobModelMaster = jmMc.GetById(this.master.id);
                    }
                }

                return jobModelMaster;
            }
        }

        /// <summary>
        /// Loaded from the database by Initialize and excluded from both serialization formats, so
        /// every construction path must rebuild it.
        /// </summary>
        public CharacterParameterMaster character_parameter { get; private set; }

        private void Initialize()
        {
            using (var cpMasterConn = new CharacterParameterMasterConnection())
            {
                // The lookup keys on both the character id and the job master id.
                this.character_parameter = cpMasterConn.GetById(this.character_m_id, this.master.id);
            }
        }

        public override string ToString()
        {
            return
                "Job(" +
                  "character_m_id=" + character_m_id + ", " +
                  "master=" + master + ", " +
                  "exp=" + exp + ", " +
                  "level=" + level + ", " +
                  "luck=" + luck + ", " +
                  "is_levelmax=" + is_levelmax + ", " +
                  "next_level_exp=" + next_level_exp + ", " +
                  "status=" + status + ", " +
                  "created_at=" + created_at + ", " +
                  "arousal_skills=" + arousal_skills +
                ")";
        }

        /// <summary>
        /// Keys and the int form of status match what the dictionary constructor parses, so the
        /// output can be fed back into it.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                { "character_m_id", this.character_m_id },
                { "master", this.master.Serialize() },
                { "exp", this.exp },
                { "level", this.level },
                { "luck", this.luck },
                { "is_levelmax", this.is_levelmax },
                { "next_level_exp", this.next_level_exp },
                { "status", (int)this.status },
                { "created_at", this.created_at },
                { "arousal_skills", SerializeList(this.arousal_skills) }
            };
        }
        /// <summary>
        /// Deserialize reads fields in this exact order, so adding or reordering a field here
        /// requires the same change there.
        /// </summary>
        public void Serialize(IO.MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, this.character_m_id);
            PhotonSerializeUtil.Write(ms, this.master);
            PhotonSerializeUtil.Write(ms, this.exp);
            PhotonSerializeUtil.Write(ms, this.level);
            PhotonSerializeUtil.Write(ms, this.luck);
            PhotonSerializeUtil.Write(ms, this.is_levelmax);
            PhotonSerializeUtil.Write(ms, this.next_level_exp);
            PhotonSerializeUtil.Write(ms, (int)this.status);
            PhotonSerializeUtil.Write(ms, this.created_at);
            PhotonSerializeUtil.WriteClassList(ms, this.arousal_skills);
        }
        public void Deserialize(IO.MemoryStream ms)
        {
            this.character_m_id = PhotonSerializeUtil.ReadInt(ms);
            this.master = PhotonSerializeUtil.ReadClass<JobMaster>(ms);
            this.exp = PhotonSerializeUtil.ReadInt(ms);
            this.level = PhotonSerializeUtil.ReadInt(ms);
            this.luck = PhotonSerializeUtil.ReadInt(ms);
            this.is_levelmax = PhotonSerializeUtil.ReadBool(ms);
            this.next_level_exp = PhotonSerializeUtil.ReadInt(ms);
            this.status = PhotonSerializeUtil.ReadEnum<JobStatus>(ms);
            this.created_at = PhotonSerializeUtil.ReadNullable<long>(ms);
            this.arousal_skills = PhotonSerializeUtil.ReadClassList<JobArousalSkill>(ms);

            // The stream carries no character parameter, so it is loaded again from the ids just
            // read.
            Initialize();
        }
    }
}
