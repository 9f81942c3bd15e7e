/*
 * Holds one owned character as the server describes it. The object can be rebuilt from a
 * dictionary, from typed values or from a Photon memory stream, and each path ends in Initialize,
 * which loads the CharacterMaster row for character_m_id. Job lookups and the battle-side
 * QuestCharacterData are built lazily and cached in private fields. Attack and MaxHp rebuild
 * passive effects on every read: UpdateParameter clears the effect manager, reapplies job and
 * accessory, adds the mastered HP and attack bonus rates, then applies accessory effects, and only
 * then does the data object compute the value.
 */
namespace Peldaria
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Jalvezo.Common;

    [Serializable]
    public class PersonCharacter : IDLiteBase, IPhotonSerializable, IUnit
    {
        /// <summary>
        /// Caches for CurrentJob and InitialJob. They are filled on the first successful lookup and
        /// never reset, so later changes to the job ids or to the jobs list are not picked up.
        /// </summary>
        private Job currentJobCache;
        private Job initialiJobCache;
        /// <summary>
        /// Battle data created on the first read of UnitData. Attack and MaxHp call
        /// UpdateParameter, which reads UnitData first, so this field is non-null when they use it.
        /// </summary>
        private QuestCharacterData data;
        public long stack_id;
        public int character_m_id;
        public int current_job_m_id;
        public int initial_job_m_id;
        public string name;
        /// <summary>
        /// Keys are PassiveEffectType values written as integer text, and values are bonus rates in
        /// percent. MasterBonusHpRate and MasterBonusAtkRate read this dictionary.
        /// </summary>
        public IDictionary mastered_passive_effect;
        public PersonAccessory accessory;
        public List<Job> jobs;
        public bool pre_registration;
        public PersonCharacter() {}

        public PersonCharacter(long stack_id, int character_m_id, int current_job_m_id, int initial_job_m_id, string name, IDictionary mastered_passive_effect, PersonAccessory accessory, List<Job> jobs, bool pre_registration)
        {
            this.stack_id = stack_id;
            this.character_m_id = character_m_id;
            this.current_job_m_id = current_job_m_id;
            this.initial_job_m_id = initial_job_m_id;
            this.name = name;
            this.mastered_passive_effect = mastered_passive_effect;
            this.accessory = accessory;
            this.jobs = jobs;
            this.pre_registration = pre_registration;

            // Must run after every field is set, because it looks up the master by character_m_id
            // and may override its name.
            Initialize();
        }

        public PersonCharacter(IDictionary dict)
        {
            this.stack_id = ParseLong(GetItem(dict, "stack_id"));
            this.character_m_id = ParseInt(GetItem(dict, "character_m_id"));
            this.current_job_m_id = ParseInt(GetItem(dict, "current_job_m_id"));
            this.initial_job_m_id = ParseInt(GetItem(dict, "initial_job_m_id"));
            this.name = ParseString(GetItem(dict, "name"));
            this.mastered_passive_effect = (IDictionary)GetItem(dict, "mastered_passive_effect");
            // A missing or null accessory entry leaves accessory null, and Serialize writes it
            // back as null.
            this.accessory = GetItem(dict, "accessory") == null ? null : new PersonAccessory((IDictionary)GetItem(dict, "accessory"));
            this.jobs = GetList<Job>(dict, "jobs", (o) =>
            {
                return new Job((IDictionary)o);
            });
            this.pre_registration = ParseBool(GetItem(dict, "pre_registration"));

            Initialize();
        }

        public CharacterMaster master { get; private set; }

        /// <summary>
        /// 戦闘本体初期化情報
        /// </summary>
        public QuestUnitData UnitData
        {
            get 
            {
                if (this.data == null)
                {
                    // data is assigned before the next two lines read UnitData, so those reads
                    // return this instance instead of building another one.
                    this.data = new QuestCharacterData(this);
                    this.UnitData.PassiveEffectManager = new UnitPassiveEffectManager();
                    this.UnitData.PassiveEffectManager.Init(this);
                }

                return this.data;
            }
        }

        private void Initialize()
        {

            // The connection is disposed once the row is fetched; master keeps the returned
            // object.
            using (var characterConn = new CharacterMasterConnection())
            {
                this.master = characterConn.GetById(this.character_m_id);
            }

            // A per-character name replaces Name on the fetched master record; an empty name keeps
            // the master's own name.
            if (this.name != string.Empty)
            {
                this.master.Name = this.name;
            }
        }

        /// <summary>
        /// 現在の職業
        /// </summary>
        public Job CurrentJob
        {
            get 
            {
                if (this.currentJobCache != null) 
                {
                    return this.currentJobCache;
                }

                // A current_job_m_id of 0 falls back to the initial job. For example, current 0
                // and initial 12 select the job whose master.id is 12.
                if (this.current_job_m_id != 0) 
                {
                    this.currentJobCache = this.jobs.FirstOrDefault(job => job.master.id == this.current_job_m_id);
                }
                else 
                {
                    this.currentJobCache = this.jobs.FirstOrDefault(job => job.master.id == this.initial_job_m_id);
                }
                
                
                // When no job matches, null is returned and the cache stays null, so the search
                // runs again on the next read.
                return this.currentJobCache;  
            }
        }

        /// <summary>
        /// 初期職業
        /// </summary>
        public Job InitialJob
        {
            get 
            {
                if (this.initialiJobCache != null) 
                {
                    return this.initialiJobCache;
                }
            
                this.initialiJobCache = this.jobs.FirstOrDefault(job => job.master.id == this.initial_job_m_id);
               
                return this.initialiJobCache;  
            }
        }
        /// <summary>
        /// キャラクターモデル
        /// </summary>
        public CharacterModelMaster CharacterModel
        {
            get { return this.master.CharacterModel; }
        }

        /// <summary>
        /// 攻撃力
        /// </summary>
        public int Attack
        {
            get
            {
                // Rebuilds all effects first so the value reflects the current job, accessory and
                // bonus state. This call also creates data if it does not exist yet.
                UpdateParameter();
                return this.data.CalculateAttack();
            }
        }
        
        /// <summary>
        /// ヒットポイント
        /// </summary>
        public int MaxHp
        {
            get 
            {
                // Same rebuild as Attack; reading both properties clears and reapplies the effects
                // twice.
                UpdateParameter();
                return this.data.CalculateHp();
            }
        }

        /// <summary>
        /// 配布キャラ限界突破ボーナス
        /// HPボーナス(％)
        /// </summary>
        public int MasterBonusHpRate
        {
            get 
            {
                int rate = 0;
                // Every entry is scanned and its key is compared as text with the enum's integer
                // value, so a key stored as a number or as a string both match. With no match the
                // rate stays 0.
                foreach (DictionaryEntry maseterDict in this.mastered_passive_effect)
                {
                    string key = maseterDict.Key.ToString();
                    if (key == ((int)PassiveEffectType.bonus_up_hp).ToString())
                    {
                        rate = Convert.ToInt32(maseterDict.Value);
                    }
                }

                return rate;
            }
        }

        /// <summary>
        /// 配布キャラ限界突破ボーナス
        /// 攻撃力ボーナス(％)
        /// </summary>
        public int MasterBonusAtkRate
        {
            get 
            {
                int rate = 0;
                // Same scan as MasterBonusHpRate, but matching the attack bonus type.
                foreach (DictionaryEntry maseterDict in this.mastered_passive_effect)
                {
                    string key = maseterDict.Key.ToString();
                    if (key == ((int)PassiveEffectType.bonus_up_power).ToString())
                    {
                        rate = Convert.ToInt32(maseterDict.Value);
                    }
                }

                return rate;
            }
        }

        /// <summary>
        /// パラメータ更新
        /// </summary>
        private void UpdateParameter()
        {
            // 最初に効果の初期化
            this.UnitData.PassiveEffectManager.ClearEffects();
            // 装備/ジョブによるパラーメータ更新
            this.data.SetJobAndAccessory(this);

            // 配布キャラの限界突破パラメータ更新
            this.data.SetMasterBonus(this.MasterBonusHpRate, this.MasterBonusAtkRate);
            // アクセサリー効果を反映
            QuestCharacterAutoSkillCtrl.Instance.ReflectionAccessoryEffect(this);
        }
        public override string ToString()
        {
        	return string.Format("PersonCharacter(stack_id={0}, character_m_id={1}, current_job_m_id={2}, initial_job_m_id={3}, name={4}, mastered_passive_effect={5}, accessory={6}, jobs={7}, pre_registration={8})",
        		this.stack_id,
        		this.character_m_id,
        		this.current_job_m_id,
        		this.initial_job_m_id,
        		this.name,
        		this.mastered_passive_effect,
        		this.accessory,
        		this.jobs,
        		this.pre_registration);
        }
        public override Dictionary<string, object> Serialize()
        {
        	// Uses the same keys the dictionary constructor reads, so this output can be passed
        	// back into PersonCharacter(IDictionary).
        	return new Dictionary<string, object>{{"stack_id", this.stack_id},{"character_m_id", this.character_m_id},{"current_job_m_id", this.current_job_m_id},{"initial_job_m_id", this.initial_job_m_id},{"name", this.name},{"mastered_passive_effect", this.mastered_passive_effect},{"accessory", this.accessory == null ? null : this.accessory.Serialize()},{"jobs", SerializeList<Job>(this.jobs)},{"pre_registration", this.pre_registration}};
        }

        public void Serialize(System.IO.MemoryStream ms)
        {
      // The order of these writes is the stream layout, and Deserialize must read the same fields
      // in the same order and types.
      PhotonSerializeUtil.Write(ms, this.stack_id);
      PhotonSerializeUtil.Write(ms, this.character_m_id);
      PhotonSerializeUtil.Write(ms, this.current_job_m_id);
      PhotonSerializeUtil.Write(ms, this.initial_job_m_id);
      PhotonSerializeUtil.Write(ms, this.name);
      PhotonSerializeUtil.Write(ms, this.mastered_passive_effect);
      PhotonSerializeUtil.Write(ms, this.accessory);
      PhotonSerializeUtil.WriteClassList<Job>(ms, this.jobs);
      PhotonSerializeUtil.Write(ms, this.pre_registration);
        }

        public void Deserialize(System.IO.MemoryStream ms)
        {
      this.stack_id = PhotonSerializeUtil.ReadLong(ms);
      this.character_m_id = PhotonSerializeUtil.ReadInt(ms);
      this.current_job_m_id = PhotonSerializeUtil.ReadInt(ms);
      this.initial_job_m_id = PhotonSerializeUtil.ReadInt(ms);
      this.name = PhotonSerializeUtil.ReadString(ms);
      this.mastered_passive_effect = PhotonSerializeUtil.ReadDictionary(ms);
      this.accessory = PhotonSerializeUtil.ReadClass<PersonAccessory>(ms);
      this.jobs = PhotonSerializeUtil.ReadClassList<Job>(ms);
      this.pre_registration = PhotonSerializeUtil.ReadBool(ms);

            // Reloads master after the fields are read, as the constructors do; the job caches and
            // data are left as they were.
            Initialize();
        }
    }
}
