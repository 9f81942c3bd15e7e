/*
 * Describes one stage: integer identifiers, an optional person id, a difficulty enum, a party of
 * MultiQuestCharacter and a list of QuestEnemyDrop, with a plain string between the two lists. It
 * converts all of these to and from a dictionary and a binary stream. The enum is stored as its
 * integer in both forms, and the nullable int and string are parsed with the nullable helpers.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MultiQuestStage : IDLiteBase, IPhotonSerializable
    {

        public int code;
        /// <summary>
        /// This can be null. It is parsed with ParseNullableInt and read back with
        /// ReadNullable&lt;int&gt;.
        /// </summary>
        public int? master_person_id;
        public int stage_id;
        public int area_id;
        public DifficultyCode difficulty;
        public List<MultiQuestCharacter> party;
        public string enemy_group_ids;
        public List<QuestEnemyDrop> enemy_drop;

        public MultiQuestStage() { }
        public MultiQuestStage(
            int code,
            int? master_person_id,
            int stage_id,
            int area_id,
            DifficultyCode difficulty,
            List<MultiQuestCharacter> party,
            string enemy_group_ids,
            List<QuestEnemyDrop> enemy_drop)
        {
            this.code = code;
            this.master_person_id = master_person_id;
            this.stage_id = stage_id;
            this.area_id = area_id;
            this.difficulty = difficulty;
            this.party = party;
            this.enemy_group_ids = enemy_group_ids;
            this.enemy_drop = enemy_drop;
        }
        public MultiQuestStage(IDictionary dict)
        {
            code = ParseInt(GetItem(dict, "code"));
            // ParseNullableInt keeps this field apart from the plain ints around it, which go
            // through ParseInt.
            master_person_id = ParseNullableInt(GetItem(dict, "master_person_id"));
            stage_id = ParseInt(GetItem(dict, "stage_id"));
            area_id = ParseInt(GetItem(dict, "area_id"));
			// Difficulty arrives as an integer and is cast to the enum. For example, a value of 2
			// becomes the DifficultyCode whose underlying value is 2. The cast accepts any int,
			// whether or not a member defines it.
			difficulty = (DifficultyCode)ParseInt(GetItem(dict, "difficulty"));
            party = GetList(dict, "party", (o) => new MultiQuestCharacter((IDictionary)o));
            // The id string is parsed as a nullable string, so the field may stay null.
            enemy_group_ids = ParseNullableString(GetItem(dict, "enemy_group_ids"));
            enemy_drop = GetList(dict, "enemy_drop", (o) => new QuestEnemyDrop((IDictionary)o));
        }

        public override string ToString()
        {
            // When master_person_id is null, concatenation inserts an empty string, so the text
            // shows master_person_id= with nothing after it.
            return "MultiQuestStage(" +
                "code=" + code +
                ", master_person_id=" + master_person_id +
                ", stage_id=" + stage_id +
                ", area_id=" + area_id +
                ", difficulty=" + difficulty +
                ", party=" + party +
                ", enemy_group_ids=" + enemy_group_ids +
                ", enemy_drop=" + enemy_drop +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            // Difficulty is cast back to int, so the dictionary holds the same integer that the
            // constructor casts from.
            return new Dictionary<string, object>()
            {
                { "code", code },
                { "master_person_id", master_person_id },
                { "stage_id", stage_id },
                { "area_id", area_id },
                { "difficulty", (int)difficulty },
                { "party", SerializeList(party) },
                { "enemy_group_ids", enemy_group_ids },
                { "enemy_drop", SerializeList(enemy_drop) },
            };
        }

        /// <summary>
        /// The order here defines the stream layout. The enum goes out as an int and the lists are
        /// written element by element through WriteClassList.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, code);
            PhotonSerializeUtil.Write(ms, master_person_id);
            PhotonSerializeUtil.Write(ms, stage_id);
            PhotonSerializeUtil.Write(ms, area_id);
            PhotonSerializeUtil.Write(ms, (int)difficulty);
            PhotonSerializeUtil.WriteClassList(ms, party);
            PhotonSerializeUtil.Write(ms, enemy_group_ids);
            PhotonSerializeUtil.WriteClassList(ms, enemy_drop);
        }
        public void Deserialize(MemoryStream ms)
        {
            code = PhotonSerializeUtil.ReadInt(ms);
            master_person_id = PhotonSerializeUtil.ReadNullable<int>(ms);
            stage_id = PhotonSerializeUtil.ReadInt(ms);
            area_id = PhotonSerializeUtil.ReadInt(ms);
            // ReadEnum restores the value written as (int)difficulty in Serialize(MemoryStream).
            // It has to stay at this fifth position, between area_id and party.
            difficulty = PhotonSerializeUtil.ReadEnum<DifficultyCode>(ms);
            party = PhotonSerializeUtil.ReadClassList<MultiQuestCharacter>(ms);
            enemy_group_ids = PhotonSerializeUtil.ReadString(ms);
            enemy_drop = PhotonSerializeUtil.ReadClassList<QuestEnemyDrop>(ms);
        }
    }
}
