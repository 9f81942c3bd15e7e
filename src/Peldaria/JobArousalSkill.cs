using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
    // @generated auto code
    [Serializable]
    public class JobArousalSkill : IDLiteBase, IPhotonSerializable
    {
        public int pos;
        public bool unlocked;
        public int arousal_skill_m_id;

        public JobArousalSkill()
        {
        }

        public JobArousalSkill(int pos, bool unlocked, int arousal_skill_m_id)
        {
            this.pos = pos;
            this.unlocked = unlocked;
            this.arousal_skill_m_id = arousal_skill_m_id;
        }

        public JobArousalSkill(IDictionary dict)
        {
            this.pos = ParseInt(IDLiteBase.GetItem(dict, "pos"));
            this.unlocked = ParseBool(IDLiteBase.GetItem(dict, "unlocked"));
            this.arousal_skill_m_id = ParseInt(IDLiteBase.GetItem(dict, "arousal_skill_m_id"));
        }

        public override string ToString()
        {
            return "JobArousalSkill(pos=" + pos + ", unlocked=" + unlocked + ", arousal_skill_m_id=" + arousal_skill_m_id + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"pos", this.pos}, {"unlocked", this.unlocked}, {"arousal_skill_m_id", this.arousal_skill_m_id}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, pos);
            PhotonSerializeUtil.Write(ms, unlocked);
            PhotonSerializeUtil.Write(ms, arousal_skill_m_id);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.pos = PhotonSerializeUtil.ReadInt(ms);
            this.unlocked = PhotonSerializeUtil.ReadBool(ms);
            this.arousal_skill_m_id = PhotonSerializeUtil.ReadInt(ms);

        }

    }

    // @generated auto code
    [Serializable]
    public class JobArousalSkillAssignMaster : IDLiteBase, IPhotonSerializable
    {
        public int pos;
        public string description;
        public List<int> unlock_target_job_m_ids;
        public int arousal_skill_m_id;

        public JobArousalSkillAssignMaster()
        {
        }

        public JobArousalSkillAssignMaster(int pos, string description, List<int> unlock_target_job_m_ids, int arousal_skill_m_id)
        {
            this.pos = pos;
            this.description = description;
            this.unlock_target_job_m_ids = unlock_target_job_m_ids;
            this.arousal_skill_m_id = arousal_skill_m_id;
        }

        public JobArousalSkillAssignMaster(IDictionary dict)
        {
            this.pos = ParseInt(IDLiteBase.GetItem(dict, "pos"));
            this.description = ParseString(IDLiteBase.GetItem(dict, "description"));
            this.unlock_target_job_m_ids = IDLiteBase.GetList(dict, "unlock_target_job_m_ids", o => ParseInt(o));

            this.arousal_skill_m_id = ParseInt(IDLiteBase.GetItem(dict, "arousal_skill_m_id"));
        }

        public override string ToString()
        {
            return "JobArousalSkillAssignMaster(pos=" + pos + ", description=" + description + ", unlock_target_job_m_ids=" + unlock_target_job_m_ids + ", arousal_skill_m_id=" + arousal_skill_m_id + ")";
        }

        public string Description {
            get {
                return Localizer.Translate(description);
            }
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"pos", this.pos}, {"description", this.description}, {"unlock_target_job_m_ids", this.unlock_target_job_m_ids}, {"arousal_skill_m_id", this.arousal_skill_m_id}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, pos);
            PhotonSerializeUtil.Write(ms, description);
            PhotonSerializeUtil.WriteValueList(ms, unlock_target_job_m_ids);
            PhotonSerializeUtil.Write(ms, arousal_skill_m_id);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.pos = PhotonSerializeUtil.ReadInt(ms);
            this.description = PhotonSerializeUtil.ReadString(ms);
            this.unlock_target_job_m_ids = PhotonSerializeUtil.ReadValueList<int>(ms);
            this.arousal_skill_m_id = PhotonSerializeUtil.ReadInt(ms);

        }

    }

    // @generated auto code
    [Serializable]
    public class JobOptionalArousalSkill : IDLiteBase, IPhotonSerializable
    {
        public int pos;
        public int arousal_skill_m_id;

        public JobOptionalArousalSkill()
        {
        }

        public JobOptionalArousalSkill(int pos, int arousal_skill_m_id)
        {
            this.pos = pos;
            this.arousal_skill_m_id = arousal_skill_m_id;
        }

        public JobOptionalArousalSkill(IDictionary dict)
        {
            this.pos = ParseInt(IDLiteBase.GetItem(dict, "pos"));
            this.arousal_skill_m_id = ParseInt(IDLiteBase.GetItem(dict, "arousal_skill_m_id"));
        }

        public override string ToString()
        {
            return "JobOptionalArousalSkill(pos=" + pos + ", arousal_skill_m_id=" + arousal_skill_m_id + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"pos", this.pos}, {"arousal_skill_m_id", this.arousal_skill_m_id}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, pos);
            PhotonSerializeUtil.Write(ms, arousal_skill_m_id);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.pos = PhotonSerializeUtil.ReadInt(ms);
            this.arousal_skill_m_id = PhotonSerializeUtil.ReadInt(ms);

        }

    }

}
