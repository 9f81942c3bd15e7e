/*
 * Combines a character master, equipped accessory, job and master-bonus rates into one unit that
 * can be sent through a PhotonSerializeUtil stream. The constructor creates a QuestCharacterData
 * and a passive effect manager bound to this instance. Each read of Attack or MaxHp pushes the
 * current properties into that data before calculating. The quest data itself is not serialized;
 * it is created by the constructor.
 */
using Jalvezo.Common;
using System.IO;

namespace Peldaria
{
    public class MultiCharacter : IPhotonSerializable, IUnit
    {
        /// <summary>
        /// The parameterless constructor must set up data first, because Deserialize only fills the
        /// serialized properties.
        /// </summary>
        public MultiCharacter()
        {
            this.data = new QuestCharacterData();
            this.data.PassiveEffectManager = new UnitPassiveEffectManager();
            this.data.PassiveEffectManager.Init(this);
        }

        public long StackId { get; set; }
        public CharacterMaster CharaMaster { get; set; }
        public PersonAccessory EquipAccessory { get; set; }
        public Job Job { get; set; }
        public int MasterBonusHpRate { get; set; }
        public int MasterBonusAtkRate { get; set; }
        public bool PreRegistration { get; set; }

        /// <summary>
        /// Holds derived quest state; it is rebuilt from the properties on each stat read and never
        /// serialized.
        /// </summary>
        QuestCharacterData data;
        public QuestUnitData UnitData { get { return this.data; } }

        public int Attack
        {
            get
            {
                // Recomputed on every read, so each access repeats the parameter update.
                this.UpdateParameter();
                return this.data.CalculateAttack();
            }
        }

        public int MaxHp
        {
            get
            {
                this.UpdateParameter();
                return this.data.CalculateHp();
            }
        }

        /// <summary>
        /// Deserialize reads these values in this exact order; StackId is a long and is read with
        /// ReadLong.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, this.StackId);
            PhotonSerializeUtil.Write(ms, this.CharaMaster);
            PhotonSerializeUtil.Write(ms, this.EquipAccessory);
            PhotonSerializeUtil.Write(ms, this.Job);
            PhotonSerializeUtil.Write(ms, this.MasterBonusHpRate);
            PhotonSerializeUtil.Write(ms, this.MasterBonusAtkRate);
            PhotonSerializeUtil.Write(ms, this.PreRegistration);
        }

        public void Deserialize(MemoryStream ms)
        {
            this.StackId = PhotonSerializeUtil.ReadLong(ms);
            this.CharaMaster = PhotonSerializeUtil.ReadClass<CharacterMaster>(ms);
            this.EquipAccessory = PhotonSerializeUtil.ReadClass<PersonAccessory>(ms);
            this.Job = PhotonSerializeUtil.ReadClass<Job>(ms);
            this.MasterBonusHpRate = PhotonSerializeUtil.ReadInt(ms);
            this.MasterBonusAtkRate = PhotonSerializeUtil.ReadInt(ms);
            this.PreRegistration = PhotonSerializeUtil.ReadBool(ms);
        }

        private void UpdateParameter()
        {
            // Effects are cleared before the job, accessory and bonus rates are set and the
            // accessory effect is reflected, so each update starts from no passive effects.
            this.data.PassiveEffectManager.ClearEffects();
            this.data.SetJobAndAccessory(this);
            this.data.SetMasterBonus(
                this.MasterBonusHpRate,
                this.MasterBonusAtkRate
                );
            QuestCharacterAutoSkillCtrl.Instance.ReflectionAccessoryEffect(this);
        }
    }
}
