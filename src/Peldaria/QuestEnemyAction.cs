/*
 * Holds one enemy action record (trigger, target, effects and presentation ids) and can be filled
 * from constructor arguments, from a parsed dictionary or from a binary stream. Each of those
 * three paths ends by calling Initialize, which looks up the cutin master by the action id and the
 * panel effect master by panel_effect_m_id. The parameterless constructor skips this, so Cutin and
 * PanelEffect stay null until Deserialize runs. Serialize writes the same keys the dictionary
 * constructor reads. The stream methods write and read the fields in one fixed order.
 */
namespace Peldaria
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    using MiniJSON;

    using Jalvezo.Common;

    using UnityEngine;

    [Serializable]
    public class QuestEnemyAction : IDLiteBase, IPhotonSerializable
    {
        /// <summary>
        /// Cache for TriggerValue; null until that property is first read.
        /// </summary>
        private float? triggerValue;

        public long id;
        public string name;
        public string description;
        public QuestEnemyAttackTrigger trigger;
        public int trigger_value;
        public AttackTargetType target_type;
        public int target_value;
        public List<EnemyAttackEffect> effect_type_values;
        public string effect_name;
        public int panel_effect_m_id;

        public QuestEnemyAction()
        {
        }

        public QuestEnemyAction(
            long id,
            string name,
            string description,
            QuestEnemyAttackTrigger trigger,
            int trigger_value,
            AttackTargetType target_type,
            int target_value,
            List<EnemyAttackEffect> effect_type_values,
            string effect_name,
            int panel_effect_m_id)
        {
            this.id = id;
            this.name = name;
            this.description = description;
            this.trigger = trigger;
            this.trigger_value = trigger_value;
            this.target_type = target_type;
            this.target_value = target_value;
            this.effect_type_values = effect_type_values;
            this.effect_name = effect_name;
            this.panel_effect_m_id = panel_effect_m_id;

            this.Initialize();
        }

        public QuestEnemyAction(IDictionary dict)
        {
            // Each value is read by key through the base parsing helpers; enums arrive as ints and
            // are cast back here, matching the int casts in Serialize.
            this.id = this.ParseLong(GetItem(dict, "id"));
            this.name = this.ParseString(GetItem(dict, "name"));
            this.description = this.ParseString(GetItem(dict, "description"));
            this.trigger = (QuestEnemyAttackTrigger)this.ParseInt(GetItem(dict, "trigger"));
            this.trigger_value = this.ParseInt(GetItem(dict, "trigger_value"));
            this.target_type = (AttackTargetType)this.ParseInt(GetItem(dict, "target_type"));
            this.target_value = this.ParseInt(GetItem(dict, "target_value"));
            // Each list element must be a nested dictionary; it is turned into an
            // EnemyAttackEffect.
            this.effect_type_values = GetList(dict, "effect_type_values", o => new EnemyAttackEffect((IDictionary)o));
            this.effect_name = this.ParseString(GetItem(dict, "effect_name"));
            this.panel_effect_m_id = this.ParseInt(GetItem(dict, "panel_effect_m_id"));

            // Runs after every field is set because both lookups depend on id and
            // panel_effect_m_id.
            this.Initialize();
        }

        // ふきだし表示用。送信用のtriggerValue(Int型)を変換して返す
        public float TriggerValue
        {
            get
            {
                // Computed once from trigger_value read as hundredths and then kept in the cache;
                // for example 30 becomes 0.3f, and later reads return that cached value.
                this.triggerValue = this.triggerValue ?? (this.trigger_value / 100.0f);

                return this.triggerValue.Value;
            }
        }

        // 吹き出し用オブジェクト
        public QuestEnemyCutinMaster Cutin { get; private set; }

        // パネル効果
        public PanelEffectMaster PanelEffect { get; private set; }


        private void Initialize()
        {
            // Each connection is disposed right after its single lookup. The cutin master is keyed
            // by this action's own id, not by a separate column.
            using (var cnn = new QuestEnemyCutinMasterConnection())
            {
                this.Cutin = cnn.GetById(this.id);
            }

            using (var cnn = new PanelEffectMasterConnection())
            {
                this.PanelEffect = cnn.GetById(this.panel_effect_m_id);
            }
        }

        public override string ToString()
        {
            return "QuestEnemyAction("
                + "id=" + this.id
                + ", name=" + this.name
                + ", description=" + this.description
                + ", trigger=" + this.trigger
                + ", trigger_value=" + this.trigger_value
                + ", target_type=" + this.target_type
                + ", target_value=" + this.target_value
                + ", effect_type_values=" + this.effect_type_values
                + ", effect_name=" + this.effect_name
                + ", panel_effect_m_id=" + this.panel_effect_m_id
                + ")";
        }

        public string Description
        {
            get
            {
                // The description field holds a localization key; ToString prints the key, while
                // this property returns the translated text.
                return Localizer.Translate(this.description);
            }
        }

        #region SERIALIZATION

        public override Dictionary<string, object> Serialize()
        {
            var dic = new Dictionary<string, object>();

            dic.Add("id", this.id);
            dic.Add("name", this.name);
            dic.Add("description", this.description);
            dic.Add("trigger", (int)this.trigger);
            dic.Add("trigger_value", this.trigger_value);
            dic.Add("target_type", (int)this.target_type);
            dic.Add("target_value", this.target_value);
            // Effects are flattened through the base helper so the whole dictionary is made of
            // plain values.
            dic.Add("effect_type_values", SerializeList(this.effect_type_values));
            dic.Add("effect_name", this.effect_name);
            dic.Add("panel_effect_m_id", this.panel_effect_m_id);

            return dic;
        }

        /// <summary>
        /// Fields are written in a fixed order that Deserialize reads back one for one; adding,
        /// removing or reordering a field here needs the same change there, or every later field is
        /// misread.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, this.id);
            PhotonSerializeUtil.Write(ms, this.name);
            PhotonSerializeUtil.Write(ms, this.description);
            PhotonSerializeUtil.Write(ms, this.trigger);
            PhotonSerializeUtil.Write(ms, this.trigger_value);
            PhotonSerializeUtil.Write(ms, this.target_type);
            PhotonSerializeUtil.Write(ms, this.target_value);
            PhotonSerializeUtil.WriteClassList(ms, this.effect_type_values);
            PhotonSerializeUtil.Write(ms, this.effect_name);
            PhotonSerializeUtil.Write(ms, this.panel_effect_m_id);
        }

        public void Deserialize(MemoryStream ms)
        {
            this.id = PhotonSerializeUtil.ReadLong(ms);
            this.name = PhotonSerializeUtil.ReadString(ms);
            this.description = PhotonSerializeUtil.ReadString(ms);
            this.trigger = PhotonSerializeUtil.ReadEnum<QuestEnemyAttackTrigger>(ms);
            this.trigger_value = PhotonSerializeUtil.ReadInt(ms);
            this.target_type = PhotonSerializeUtil.ReadEnum<AttackTargetType>(ms);
            this.target_value = PhotonSerializeUtil.ReadInt(ms);
            this.effect_type_values = PhotonSerializeUtil.ReadClassList<EnemyAttackEffect>(ms);
            this.effect_name = PhotonSerializeUtil.ReadString(ms);
            this.panel_effect_m_id = PhotonSerializeUtil.ReadInt(ms);

            // The masters are looked up again because the stream carries only the ids.
            this.Initialize();
        }

        #endregion
    }
}
