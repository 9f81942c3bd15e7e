using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
    // @generated auto code
    [Serializable]
    public class JobMaster : IDLiteBase, IPhotonSerializable
    {
        public int id;
        public JobKind kind;
        public int rarity;
        public JobRarityMaster rarity_master;
        public int max_exp;
        public List<ItemAmount> evolve_material_dict;
        public JobMasterBonus master_bonus;
        public List<JobArousalSkillAssignMaster> arousal_skill_assign;

        public JobMaster()
        {
        }

        public JobMaster(int id, JobKind kind, int rarity, JobRarityMaster rarity_master, int max_exp, List<ItemAmount> evolve_material_dict, JobMasterBonus master_bonus, List<JobArousalSkillAssignMaster> arousal_skill_assign)
        {
            this.id = id;
            this.kind = kind;
            this.rarity = rarity;
            this.rarity_master = rarity_master;
            this.max_exp = max_exp;
            this.evolve_material_dict = evolve_material_dict;
            this.master_bonus = master_bonus;
            this.arousal_skill_assign = arousal_skill_assign;
        }

        public JobMaster(IDictionary dict)
        {
            this.id = ParseInt(IDLiteBase.GetItem(dict, "id"));
            this.kind = (JobKind)ParseInt(IDLiteBase.GetItem(dict, "kind"));
            this.rarity = ParseInt(IDLiteBase.GetItem(dict, "rarity"));
            this.rarity_master = new JobRarityMaster((IDictionary)IDLiteBase.GetItem(dict, "rarity_master"));
            this.max_exp = ParseInt(IDLiteBase.GetItem(dict, "max_exp"));
            this.evolve_material_dict = IDLiteBase.GetList(dict, "evolve_material_dict", o => new ItemAmount((IDictionary)(o)));
            this.master_bonus = new JobMasterBonus((IDictionary)IDLiteBase.GetItem(dict, "master_bonus"));
            this.arousal_skill_assign = IDLiteBase.GetList(dict, "arousal_skill_assign", o => new JobArousalSkillAssignMaster((IDictionary)(o)));
        }

        public override string ToString()
        {
            return "JobMaster(id=" + id + ", kind=" + kind + ", rarity=" + rarity + ", rarity_master=" + rarity_master + ", max_exp=" + max_exp + ", evolve_material_dict=" + evolve_material_dict + ", master_bonus=" + master_bonus + ", arousal_skill_assign=" + arousal_skill_assign + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"id", this.id}, {"kind", (int)this.kind}, {"rarity", this.rarity}, {"rarity_master", this.rarity_master.Serialize()}, {"max_exp", this.max_exp}, {"evolve_material_dict", IDLiteBase.SerializeList(this.evolve_material_dict)}, {"master_bonus", this.master_bonus.Serialize()}, {"arousal_skill_assign", IDLiteBase.SerializeList(this.arousal_skill_assign)}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, id);
            PhotonSerializeUtil.Write(ms, (int) kind);
            PhotonSerializeUtil.Write(ms, rarity);
            PhotonSerializeUtil.Write(ms, rarity_master);
            PhotonSerializeUtil.Write(ms, max_exp);
            PhotonSerializeUtil.WriteClassList(ms, evolve_material_dict);
            PhotonSerializeUtil.Write(ms, master_bonus);
            PhotonSerializeUtil.WriteClassList(ms, arousal_skill_assign);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.id = PhotonSerializeUtil.ReadInt(ms);
            this.kind = PhotonSerializeUtil.ReadEnum<JobKind>(ms);
            this.rarity = PhotonSerializeUtil.ReadInt(ms);
            this.rarity_master = PhotonSerializeUtil.ReadClass<JobRarityMaster>(ms);
            this.max_exp = PhotonSerializeUtil.ReadInt(ms);
            this.evolve_material_dict = PhotonSerializeUtil.ReadClassList<ItemAmount>(ms);
            this.master_bonus = PhotonSerializeUtil.ReadClass<JobMasterBonus>(ms);
            this.arousal_skill_assign = PhotonSerializeUtil.ReadClassList<JobArousalSkillAssignMaster>(ms);

        }

    }

    // @generated auto code
    [Serializable]
    public class JobMastered : IDLiteBase, IPhotonSerializable
    {
        public int character_stack_id;
        public int job_m_id;
        public JobMasterBonus master_bonus;

        public JobMastered()
        {
        }

        public JobMastered(int character_stack_id, int job_m_id, JobMasterBonus master_bonus)
        {
            this.character_stack_id = character_stack_id;
            this.job_m_id = job_m_id;
            this.master_bonus = master_bonus;
        }

        public JobMastered(IDictionary dict)
        {
            this.character_stack_id = ParseInt(IDLiteBase.GetItem(dict, "character_stack_id"));
            this.job_m_id = ParseInt(IDLiteBase.GetItem(dict, "job_m_id"));
            this.master_bonus = new JobMasterBonus((IDictionary)IDLiteBase.GetItem(dict, "master_bonus"));
        }

        public override string ToString()
        {
            return "JobMastered(character_stack_id=" + character_stack_id + ", job_m_id=" + job_m_id + ", master_bonus=" + master_bonus + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"character_stack_id", this.character_stack_id}, {"job_m_id", this.job_m_id}, {"master_bonus", this.master_bonus.Serialize()}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, character_stack_id);
            PhotonSerializeUtil.Write(ms, job_m_id);
            PhotonSerializeUtil.Write(ms, master_bonus);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.character_stack_id = PhotonSerializeUtil.ReadInt(ms);
            this.job_m_id = PhotonSerializeUtil.ReadInt(ms);
            this.master_bonus = PhotonSerializeUtil.ReadClass<JobMasterBonus>(ms);

        }

    }

    // @generated auto code
    [Serializable]
    public class JobRarityMaster : IDLiteBase, IPhotonSerializable
    {
        public int max_level;
        public int convert_medal;
        public int max_luck;
        public int exp_coefficient;
        public int evolve_coin;
        public int luck_bonus_medal;

        public JobRarityMaster()
        {
        }

        public JobRarityMaster(int max_level, int convert_medal, int max_luck, int exp_coefficient, int evolve_coin, int luck_bonus_medal)
        {
            this.max_level = max_level;
            this.convert_medal = convert_medal;
            this.max_luck = max_luck;
            this.exp_coefficient = exp_coefficient;
            this.evolve_coin = evolve_coin;
            this.luck_bonus_medal = luck_bonus_medal;
        }

        public JobRarityMaster(IDictionary dict)
        {
            this.max_level = ParseInt(IDLiteBase.GetItem(dict, "max_level"));
            this.convert_medal = ParseInt(IDLiteBase.GetItem(dict, "convert_medal"));
            this.max_luck = ParseInt(IDLiteBase.GetItem(dict, "max_luck"));
            this.exp_coefficient = ParseInt(IDLiteBase.GetItem(dict, "exp_coefficient"));
            this.evolve_coin = ParseInt(IDLiteBase.GetItem(dict, "evolve_coin"));
            this.luck_bonus_medal = ParseInt(IDLiteBase.GetItem(dict, "luck_bonus_medal"));
        }

        public override string ToString()
        {
            return "JobRarityMaster(max_level=" + max_level + ", convert_medal=" + convert_medal + ", max_luck=" + max_luck + ", exp_coefficient=" + exp_coefficient + ", evolve_coin=" + evolve_coin + ", luck_bonus_medal=" + luck_bonus_medal + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"max_level", this.max_level}, {"convert_medal", this.convert_medal}, {"max_luck", this.max_luck}, {"exp_coefficient", this.exp_coefficient}, {"evolve_coin", this.evolve_coin}, {"luck_bonus_medal", this.luck_bonus_medal}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, max_level);
            PhotonSerializeUtil.Write(ms, convert_medal);
            PhotonSerializeUtil.Write(ms, max_luck);
            PhotonSerializeUtil.Write(ms, exp_coefficient);
            PhotonSerializeUtil.Write(ms, evolve_coin);
            PhotonSerializeUtil.Write(ms, luck_bonus_medal);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.max_level = PhotonSerializeUtil.ReadInt(ms);
            this.convert_medal = PhotonSerializeUtil.ReadInt(ms);
            this.max_luck = PhotonSerializeUtil.ReadInt(ms);
            this.exp_coefficient = PhotonSerializeUtil.ReadInt(ms);
            this.evolve_coin = PhotonSerializeUtil.ReadInt(ms);
            this.luck_bonus_medal = PhotonSerializeUtil.ReadInt(ms);

        }

    }

    // @generated auto code
    [Serializable]
    public class JobTreeMaster : IDLiteBase, IPhotonSerializable
    {
        public int tree_id;
        public List<int> job_m_id_list;

        public JobTreeMaster()
        {
        }

        public JobTreeMaster(int tree_id, List<int> job_m_id_list)
        {
            this.tree_id = tree_id;
            this.job_m_id_list = job_m_id_list;
        }

        public JobTreeMaster(IDictionary dict)
        {
            this.tree_id = ParseInt(IDLiteBase.GetItem(dict, "tree_id"));
            this.job_m_id_list = IDLiteBase.GetList(dict, "job_m_id_list", o => ParseInt(o));

        }

        public override string ToString()
        {
            return "JobTreeMaster(tree_id=" + tree_id + ", job_m_id_list=" + job_m_id_list + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"tree_id", this.tree_id}, {"job_m_id_list", this.job_m_id_list}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, tree_id);
            PhotonSerializeUtil.WriteValueList(ms, job_m_id_list);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.tree_id = PhotonSerializeUtil.ReadInt(ms);
            this.job_m_id_list = PhotonSerializeUtil.ReadValueList<int>(ms);

        }

    }

}
