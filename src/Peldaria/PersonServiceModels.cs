/*
 * Defines data models for player-related records: a multiplayer quest history, a my-page
 * notification summary, another person's party list, an area and stage difficulty marker, a
 * single-player quest history, and an in-progress quest. Each model can be filled in three ways:
 * field by field, from a loosely typed dictionary through the IDLiteBase parse helpers, or from a
 * MemoryStream through PhotonSerializeUtil. Each model can also be written back out as a
 * string-keyed dictionary or a binary stream. Within every class, the Serialize(MemoryStream) and
 * Deserialize(MemoryStream) methods must list the same fields in the same order with matching
 * types, because the stream carries values with no field names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;
using System.IO;
using System.Linq;
#pragma warning disable 0219

namespace Peldaria {
    /// <summary>
    /// Result of a quest played with other people: the coins and experience it paid out, its bonus
    /// rates, the drops, the partners and the list of people who started it. The Japanese label
    /// reads as a multi-person quest history. The [Serializable] attribute lets standard .NET
    /// runtime serialization handle instances, separate from the Photon stream methods below.
    /// </summary>
    [Serializable]
    public class PersonMultiQuestHistory : IDLiteBase, IPhotonSerializable { // 複数人クエスト履歴
        public int id;
        public int person_id;
        public string result;
        /// <summary>
        /// Nullable, so a record can carry "no value" apart from true or false. The dictionary
        /// constructor reads it with ParseNullableBool, and the stream path reads it with
        /// ReadNullable&lt;bool&gt;.
        /// </summary>
        public bool? cleared;
        /// <summary>
        /// Nullable like cleared. Serialize() boxes a missing score as a plain null in the output
        /// dictionary.
        /// </summary>
        public int? score;
        public int total_coin;
        public int character_exp;
        public int bonus_exp_rate;
        public int bonus_coin_rate;
        /// <summary>
        /// Kept as one raw string and never split into separate ids anywhere in this class. It is
        /// read with ParseNullableString, while result is read with ParseString.
        /// </summary>
        public string enemy_group_ids;
        public List<QuestEnemyDrop> enemy_drop;
        /// <summary>
        /// Left as an untyped dictionary. Every path passes it through unchanged: it is cast on
        /// load, stored as-is in Serialize(), and written with the generic Write and read back with
        /// ReadDictionary.
        /// </summary>
        public IDictionary stage_drop;
        public List<SimplePerson> partners;
        /// <summary>
        /// Optional nested drop record. Every path checks it for null before converting it.
        /// </summary>
        public QuestStageDropMaster random_drop;
        /// <summary>
        /// Plain ints, so the stream path writes them with WriteValueList rather than
        /// WriteClassList. Serialize() also puts the list into the dictionary directly, without
        /// SerializeList.
        /// </summary>
        public List<int> initial_person_list;
        
        /// <summary>
        /// Leaves every field at its default (0, false or null). This gives an empty instance that
        /// Deserialize(MemoryStream) can fill from a stream.
        /// </summary>
        public PersonMultiQuestHistory()
        {
        }
        
        /// <summary>
        /// Assigns each argument straight to its field. Lists, the stage_drop dictionary and nested
        /// objects are stored by reference, so the caller and this instance share them, and a later
        /// change through either side is seen by both.
        /// </summary>
        public PersonMultiQuestHistory(int id, int person_id, string result, bool? cleared, int? score, int total_coin, int character_exp, int bonus_exp_rate, int bonus_coin_rate, string enemy_group_ids, List<QuestEnemyDrop> enemy_drop, IDictionary stage_drop, List<SimplePerson> partners, QuestStageDropMaster random_drop, List<int> initial_person_list)
        {
              this.id = id;
              this.person_id = person_id;
              this.result = result;
              this.cleared = cleared;
              this.score = score;
              this.total_coin = total_coin;
              this.character_exp = character_exp;
              this.bonus_exp_rate = bonus_exp_rate;
              this.bonus_coin_rate = bonus_coin_rate;
              this.enemy_group_ids = enemy_group_ids;
              this.enemy_drop = enemy_drop;
              this.stage_drop = stage_drop;
              this.partners = partners;
              this.random_drop = random_drop;
              this.initial_person_list = initial_person_list;
        }
        
        /// <summary>
        /// Builds the record from a parsed key/value dictionary, one key per field, with the key
        /// spelled exactly like the field. Scalars go through the Parse helpers, and lists go
        /// through GetList with a lambda that turns each element into its model type.
        /// </summary>
        public PersonMultiQuestHistory(IDictionary dict) {
              this.id = ParseInt(GetItem(dict, "id"));
              this.person_id = ParseInt(GetItem(dict, "person_id"));
              this.result = ParseString(GetItem(dict, "result"));
              this.cleared = ParseNullableBool(GetItem(dict, "cleared"));
              this.score = ParseNullableInt(GetItem(dict, "score"));
              this.total_coin = ParseInt(GetItem(dict, "total_coin"));
              this.character_exp = ParseInt(GetItem(dict, "character_exp"));
              this.bonus_exp_rate = ParseInt(GetItem(dict, "bonus_exp_rate"));
              this.bonus_coin_rate = ParseInt(GetItem(dict, "bonus_coin_rate"));
              this.enemy_group_ids = ParseNullableString(GetItem(dict, "enemy_group_ids"));
              // Each list element is cast to IDictionary before it becomes a QuestEnemyDrop. An
              // element of any other type makes the cast throw InvalidCastException.
              this.enemy_drop = GetList<QuestEnemyDrop>(dict, "enemy_drop", (object o) => new QuestEnemyDrop((IDictionary) o));
              // A direct cast: a missing or null value yields null, and a value that is not an
              // IDictionary throws InvalidCastException.
              this.stage_drop = (IDictionary) GetItem(dict, "stage_drop");
              this.partners = GetList<SimplePerson>(dict, "partners", (object o) => new SimplePerson((IDictionary) o));
              // GetItem is called twice, once for the null test and once for the value. When the
              // key maps to null, random_drop stays null and no QuestStageDropMaster is built.
              this.random_drop = GetItem(dict, "random_drop") == null ? null : new QuestStageDropMaster((IDictionary) GetItem(dict, "random_drop"));
              // Each element is converted with ParseInt instead of a cast, so list entries need
              // not already be boxed ints.
              this.initial_person_list = GetList<int>(dict, "initial_person_list", (object o) => ParseInt(o));
        }
        
        /// <summary>
        /// Joins labels and values with string.Concat over an object array. Null strings and empty
        /// nullables come out as empty text, and the List fields print their type name, not their
        /// elements, because List&lt;T&gt; does not override ToString.
        /// </summary>
        public override string ToString() {
                return string.Concat(new object[] {
                        "PersonMultiQuestHistory(id=",
                        this.id,
                        ", person_id=",
                        this.person_id,
                        ", result=",
                        this.result,
                        ", cleared=",
                        this.cleared,
                        ", score=",
                        this.score,
                        ", total_coin=",
                        this.total_coin,
                        ", character_exp=",
                        this.character_exp,
                        ", bonus_exp_rate=",
                        this.bonus_exp_rate,
                        ", bonus_coin_rate=",
                        this.bonus_coin_rate,
                        ", enemy_group_ids=",
                        this.enemy_group_ids,
                        ", enemy_drop=",
                        this.enemy_drop,
                        ", stage_drop=",
                        this.stage_drop,
                        ", partners=",
                        this.partners,
                        ", random_drop=",
                        this.random_drop,
                        ", initial_person_list=",
                        this.initial_person_list,
                        ")"});
        }
        
        /// <summary>
        /// Produces the dictionary form, with the same keys the dictionary constructor reads, so
        /// its output can be fed back into that constructor. Class lists go through SerializeList,
        /// and random_drop becomes null or its own dictionary. Nullable fields are boxed, so a
        /// missing cleared or score becomes a plain null value.
        /// </summary>
        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object> {{"id",(object)this.id}, {"person_id",(object)this.person_id}, {"result",(object)this.result}, {"cleared",(object)this.cleared}, {"score",(object)this.score}, {"total_coin",(object)this.total_coin}, {"character_exp",(object)this.character_exp}, {"bonus_exp_rate",(object)this.bonus_exp_rate}, {"bonus_coin_rate",(object)this.bonus_coin_rate}, {"enemy_group_ids",(object)this.enemy_group_ids}, {"enemy_drop",(object)SerializeList<QuestEnemyDrop>(this.enemy_drop)}, {"stage_drop",(object)this.stage_drop}, {"partners",(object)SerializeList<SimplePerson>(this.partners)}, {"random_drop",(object)(this.random_drop == null ? (object)null : this.random_drop.Serialize())}, {"initial_person_list",(object)this.initial_person_list}};
        }
        
        /// <summary>
        /// Writes the fields as a positional sequence. Deserialize reads them back in exactly this
        /// order, so adding, removing or reordering a field here needs the same change there, or
        /// every later value will be read from the wrong position.
        /// </summary>
        public void Serialize(MemoryStream ms) {
              PhotonSerializeUtil.Write(ms, id);
              PhotonSerializeUtil.Write(ms, person_id);
              PhotonSerializeUtil.Write(ms, result);
              PhotonSerializeUtil.Write(ms, cleared);
              PhotonSerializeUtil.Write(ms, score);
              PhotonSerializeUtil.Write(ms, total_coin);
              PhotonSerializeUtil.Write(ms, character_exp);
              PhotonSerializeUtil.Write(ms, bonus_exp_rate);
              PhotonSerializeUtil.Write(ms, bonus_coin_rate);
              PhotonSerializeUtil.Write(ms, enemy_group_ids);
              // Lists of model objects use WriteClassList, and the list of ints at the end uses
              // WriteValueList. The matching Read calls in Deserialize must use the same pairing.
              PhotonSerializeUtil.WriteClassList(ms, enemy_drop);
              PhotonSerializeUtil.Write(ms, stage_drop);
              PhotonSerializeUtil.WriteClassList(ms, partners);
              // Written through the generic Write like any other value. Deserialize reads it back
              // with ReadClass<QuestStageDropMaster>.
              PhotonSerializeUtil.Write(ms, random_drop);
              PhotonSerializeUtil.WriteValueList(ms, initial_person_list);
        }
        
        /// <summary>
        /// Reads the fields in the exact order Serialize(MemoryStream) wrote them, moving through
        /// the stream as it goes. The stream must therefore be positioned at the start of this
        /// record when this method is called.
        /// </summary>
        public void Deserialize(MemoryStream ms) {
              id = PhotonSerializeUtil.ReadInt(ms);
              person_id = PhotonSerializeUtil.ReadInt(ms);
              result = PhotonSerializeUtil.ReadString(ms);
              // The nullable fields are read with ReadNullable<T>, matching Write calls that were
              // given bool? and int? values.
              cleared = PhotonSerializeUtil.ReadNullable<bool>(ms);
              score = PhotonSerializeUtil.ReadNullable<int>(ms);
              total_coin = PhotonSerializeUtil.ReadInt(ms);
              character_exp = PhotonSerializeUtil.ReadInt(ms);
              bonus_exp_rate = PhotonSerializeUtil.ReadInt(ms);
              bonus_coin_rate = PhotonSerializeUtil.ReadInt(ms);
              enemy_group_ids = PhotonSerializeUtil.ReadString(ms);
              enemy_drop = PhotonSerializeUtil.ReadClassList<QuestEnemyDrop>(ms);
              // The pair for the Write(ms, stage_drop) call that took an IDictionary.
              stage_drop = PhotonSerializeUtil.ReadDictionary(ms);
              partners = PhotonSerializeUtil.ReadClassList<SimplePerson>(ms);
              random_drop = PhotonSerializeUtil.ReadClass<QuestStageDropMaster>(ms);
              initial_person_list = PhotonSerializeUtil.ReadValueList< int>(ms);
        }
    }
    
    /// <summary>
    /// Summary data for the my page, read in one call: a challenge point count, a new-request
    /// count, an optional gacha end value, a flag for any completed mission, an event icon kind and
    /// a list of open exchange shops.
    /// </summary>
    [Serializable]
    public class PersonMyNotificationResponse : IDLiteBase, IPhotonSerializable { // マイページ通知情報一括取得API
        public int challenge_point;
        public int new_request_count;
        /// <summary>
        /// Nullable long. Serialize() boxes it as is, and the stream path reads it with
        /// ReadNullable&lt;long&gt;.
        /// </summary>
        public long? special_gacha_end_at;
        public bool mission_any_completed;
        /// <summary>
        /// Enum field. The dictionary form and the stream form both carry it as its int value.
        /// </summary>
        public SpecialAreaKind special_event_icon;
        public List<ItemExchangeShopMaster> opened_exchange_shops;
        
        /// <summary>
        /// Leaves all fields at their defaults, ready for Deserialize(MemoryStream).
        /// </summary>
        public PersonMyNotificationResponse()
        {
        }
        
        /// <summary>
        /// Stores every argument as given. opened_exchange_shops is kept by reference, not copied.
        /// </summary>
        public PersonMyNotificationResponse(int challenge_point, int new_request_count, long? special_gacha_end_at, bool mission_any_completed, SpecialAreaKind special_event_icon, List<ItemExchangeShopMaster> opened_exchange_shops)
        {
              this.challenge_point = challenge_point;
              this.new_request_count = new_request_count;
              this.special_gacha_end_at = special_gacha_end_at;
              this.mission_any_completed = mission_any_completed;
              this.special_event_icon = special_event_icon;
              this.opened_exchange_shops = opened_exchange_shops;
        }
        
        /// <summary>
        /// Unlike the other dictionary constructors in this file, this one passes dict on to the
        /// IDLiteBase constructor before it reads its own keys.
        /// </summary>
        public PersonMyNotificationResponse(IDictionary dict) : base(dict) {
              this.challenge_point = ParseInt(GetItem(dict, "challenge_point"));
              this.new_request_count = ParseInt(GetItem(dict, "new_request_count"));
              this.special_gacha_end_at = ParseNullableLong(GetItem(dict, "special_gacha_end_at"));
              this.mission_any_completed = ParseBool(GetItem(dict, "mission_any_completed"));
              // A plain cast from the parsed int. C# accepts any int here, even one with no named
              // SpecialAreaKind member, and keeps it as is.
              this.special_event_icon = (SpecialAreaKind) ParseInt(GetItem(dict, "special_event_icon"));
              this.opened_exchange_shops = GetList<ItemExchangeShopMaster>(dict, "opened_exchange_shops", (object o) => new ItemExchangeShopMaster((IDictionary) o));
        }
        
        /// <summary>
        /// Builds its text the same way as the other models. The enum prints its member name, or
        /// its number when it has no name.
        /// </summary>
        public override string ToString() {
                return string.Concat(new object[] {
                        "PersonMyNotificationResponse(challenge_point=",
                        this.challenge_point,
                        ", new_request_count=",
                        this.new_request_count,
                        ", special_gacha_end_at=",
                        this.special_gacha_end_at,
                        ", mission_any_completed=",
                        this.mission_any_completed,
                        ", special_event_icon=",
                        this.special_event_icon,
                        ", opened_exchange_shops=",
                        this.opened_exchange_shops,
                        ")"});
        }
        
        /// <summary>
        /// The enum is cast to int here, so the dictionary constructor, which reads this key with
        /// ParseInt, gets back the same value.
        /// </summary>
        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object> {{"challenge_point",(object)this.challenge_point}, {"new_request_count",(object)this.new_request_count}, {"special_gacha_end_at",(object)this.special_gacha_end_at}, {"mission_any_completed",(object)this.mission_any_completed}, {"special_event_icon",(object)(int) this.special_event_icon}, {"opened_exchange_shops",(object)SerializeList<ItemExchangeShopMaster>(this.opened_exchange_shops)}};
        }
        
        /// <summary>
        /// The field order here is the order the stream uses, and Deserialize has to follow it.
        /// </summary>
        public void Serialize(MemoryStream ms) {
              PhotonSerializeUtil.Write(ms, challenge_point);
              PhotonSerializeUtil.Write(ms, new_request_count);
              PhotonSerializeUtil.Write(ms, special_gacha_end_at);
              PhotonSerializeUtil.Write(ms, mission_any_completed);
              // Written as an int. Deserialize reads it with ReadEnum<SpecialAreaKind>, so the two
              // calls must agree on the number's width.
              PhotonSerializeUtil.Write(ms, (int) special_event_icon);
              PhotonSerializeUtil.WriteClassList(ms, opened_exchange_shops);
        }
        
        /// <summary>
        /// Mirrors Serialize(MemoryStream) field by field.
        /// </summary>
        public void Deserialize(MemoryStream ms) {
              challenge_point = PhotonSerializeUtil.ReadInt(ms);
              new_request_count = PhotonSerializeUtil.ReadInt(ms);
              special_gacha_end_at = PhotonSerializeUtil.ReadNullable<long>(ms);
              mission_any_completed = PhotonSerializeUtil.ReadBool(ms);
              special_event_icon = PhotonSerializeUtil.ReadEnum<SpecialAreaKind>(ms);
              opened_exchange_shops = PhotonSerializeUtil.ReadClassList<ItemExchangeShopMaster>(ms);
        }
    }
    
    /// <summary>
    /// One entry in a list of other people's parties: a stack id, the owner's person id, and the
    /// characters in the party. The Japanese label names an API that fetches other parties.
    /// </summary>
    [Serializable]
    public class PersonPartyOthers : IDLiteBase, IPhotonSerializable { // 他のパーティリスト取得API
        /// <summary>
        /// A 64-bit value. It is read with ParseLong, written through the long overload, and read
        /// back with ReadLong, and all three must stay at that width.
        /// </summary>
        public long stack_id;
        public int person_id;
        public List<PersonCharacter> characters;
        
        public PersonPartyOthers()
        {
        }
        
        /// <summary>
        /// Stores the arguments directly. The characters list is shared with the caller.
        /// </summary>
        public PersonPartyOthers(long stack_id, int person_id, List<PersonCharacter> characters)
        {
              this.stack_id = stack_id;
              this.person_id = person_id;
              this.characters = characters;
        }
        
        /// <summary>
        /// Each element of characters is cast to IDictionary and turned into a PersonCharacter by
        /// the lambda.
        /// </summary>
        public PersonPartyOthers(IDictionary dict) {
              this.stack_id = ParseLong(GetItem(dict, "stack_id"));
              this.person_id = ParseInt(GetItem(dict, "person_id"));
              this.characters = GetList<PersonCharacter>(dict, "characters", (object o) => new PersonCharacter((IDictionary) o));
        }
        
        /// <summary>
        /// The characters list prints as its type name, not as each character.
        /// </summary>
        public override string ToString() {
                return string.Concat(new object[] {
                        "PersonPartyOthers(stack_id=",
                        this.stack_id,
                        ", person_id=",
                        this.person_id,
                        ", characters=",
                        this.characters,
                        ")"});
        }
        
        /// <summary>
        /// characters goes through SerializeList, so the output holds dictionaries and not
        /// PersonCharacter objects.
        /// </summary>
        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object> {{"stack_id",(object)this.stack_id}, {"person_id",(object)this.person_id}, {"characters",(object)SerializeList<PersonCharacter>(this.characters)}};
        }
        
        /// <summary>
        /// Writes a long, an int and then a class list. Deserialize reads them with ReadLong,
        /// ReadInt and ReadClassList, in that order.
        /// </summary>
        public void Serialize(MemoryStream ms) {
              PhotonSerializeUtil.Write(ms, stack_id);
              PhotonSerializeUtil.Write(ms, person_id);
              PhotonSerializeUtil.WriteClassList(ms, characters);
        }
        
        public void Deserialize(MemoryStream ms) {
              stack_id = PhotonSerializeUtil.ReadLong(ms);
              person_id = PhotonSerializeUtil.ReadInt(ms);
              characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
        }
    }
    
    /// <summary>
    /// A small key naming a difficulty together with an area id and a stage id.
    /// </summary>
    [Serializable]
    public class PersonQuestAreaDifficulty : IDLiteBase, IPhotonSerializable {
        public DifficultyCode difficulty;
        public int area_id;
        public int stage_id;
        
        /// <summary>
        /// Gives default values, meaning an enum value of 0 and both ids at 0, until Deserialize
        /// fills them.
        /// </summary>
        public PersonQuestAreaDifficulty()
        {
        }
        
        public PersonQuestAreaDifficulty(DifficultyCode difficulty, int area_id, int stage_id)
        {
              this.difficulty = difficulty;
              this.area_id = area_id;
              this.stage_id = stage_id;
        }
        
        /// <summary>
        /// difficulty is parsed as an int and cast to DifficultyCode, with no check that the number
        /// is a defined member.
        /// </summary>
        public PersonQuestAreaDifficulty(IDictionary dict) {
              this.difficulty = (DifficultyCode) ParseInt(GetItem(dict, "difficulty"));
              this.area_id = ParseInt(GetItem(dict, "area_id"));
              this.stage_id = ParseInt(GetItem(dict, "stage_id"));
        }
        
        /// <summary>
        /// The difficulty part prints its enum name, or its number if it has none.
        /// </summary>
        public override string ToString() {
                return string.Concat(new object[] {
                        "PersonQuestAreaDifficulty(difficulty=",
                        this.difficulty,
                        ", area_id=",
                        this.area_id,
                        ", stage_id=",
                        this.stage_id,
                        ")"});
        }
        
        /// <summary>
        /// difficulty is stored as its int value, which is what the dictionary constructor parses.
        /// </summary>
        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object> {{"difficulty",(object)(int) this.difficulty}, {"area_id",(object)this.area_id}, {"stage_id",(object)this.stage_id}};
        }
        
        /// <summary>
        /// Three int-sized values in order: difficulty, area_id, stage_id. Deserialize reads them
        /// back in that same order.
        /// </summary>
        public void Serialize(MemoryStream ms) {
              PhotonSerializeUtil.Write(ms, (int) difficulty);
              PhotonSerializeUtil.Write(ms, area_id);
              PhotonSerializeUtil.Write(ms, stage_id);
        }
        
        /// <summary>
        /// ReadEnum&lt;DifficultyCode&gt; is the counterpart of writing the enum as an int.
        /// </summary>
        public void Deserialize(MemoryStream ms) {
              difficulty = PhotonSerializeUtil.ReadEnum<DifficultyCode>(ms);
              area_id = PhotonSerializeUtil.ReadInt(ms);
              stage_id = PhotonSerializeUtil.ReadInt(ms);
        }
    }
    
    /// クエスト履歴
    [Serializable]
    public class PersonQuestHistory : IDLiteBase, IPhotonSerializable {
        /// <summary>
        /// Fields of a single-player quest history, as the doc comment's Japanese label says. Where
        /// a name also appears in the multiplayer history, its type may differ: stage_drop is a
        /// string here, not a dictionary.
        /// </summary>
        public int id;
        public int person_id;
        public int area_id;
        public int stage_id;
        public DifficultyCode difficulty;
        /// <summary>
        /// Nullable, so the dictionary, the full constructor and the stream can all leave it empty.
        /// It is read with ParseNullableInt and ReadNullable&lt;int&gt;.
        /// </summary>
        public int? party_id;
        public string mission_status;
        public string result;
        public List<QuestEnemyDrop> enemy_drop;
        public int character_exp;
        public int level_up_count;
        /// <summary>
        /// A nullable string here, read with ParseNullableString and ReadString, unlike the
        /// IDictionary stage_drop in PersonMultiQuestHistory.
        /// </summary>
        public string stage_drop;
        public bool? cleared;
        public int? score;
        public int total_coin;
        /// <summary>
        /// Nested object with no null check on load. Serialize() calls its Serialize method
        /// directly, so it must be non-null before that call.
        /// </summary>
        public SimplePerson friend_person;
        public QuestStageDropMaster random_drop;
        /// <summary>
        /// Like friend_person, it is built unconditionally by the dictionary constructor and
        /// serialized with no null check.
        /// </summary>
        public PersonCharacter partner_character;
        
        public PersonQuestHistory()
        {
        }
        
        /// <summary>
        /// Plain field-by-field assignment. The enemy_drop list and the nested objects are stored
        /// by reference.
        /// </summary>
        public PersonQuestHistory(int id, int person_id, int area_id, int stage_id, DifficultyCode difficulty, int? party_id, string mission_status, string result, List<QuestEnemyDrop> enemy_drop, int character_exp, int level_up_count, string stage_drop, bool? cleared, int? score, int total_coin, SimplePerson friend_person, QuestStageDropMaster random_drop, PersonCharacter partner_character)
        {
              this.id = id;
              this.person_id = person_id;
              this.area_id = area_id;
              this.stage_id = stage_id;
              this.difficulty = difficulty;
              this.party_id = party_id;
              this.mission_status = mission_status;
              this.result = result;
              this.enemy_drop = enemy_drop;
              this.character_exp = character_exp;
              this.level_up_count = level_up_count;
              this.stage_drop = stage_drop;
              this.cleared = cleared;
              this.score = score;
              this.total_coin = total_coin;
              this.friend_person = friend_person;
              this.random_drop = random_drop;
              this.partner_character = partner_character;
        }
        
        /// <summary>
        /// Reads each key into the field of the same name. Nested objects and lists are built from
        /// the sub-dictionaries in the input.
        /// </summary>
        public PersonQuestHistory(IDictionary dict) {
              this.id = ParseInt(GetItem(dict, "id"));
              this.person_id = ParseInt(GetItem(dict, "person_id"));
              this.area_id = ParseInt(GetItem(dict, "area_id"));
              this.stage_id = ParseInt(GetItem(dict, "stage_id"));
              this.difficulty = (DifficultyCode) ParseInt(GetItem(dict, "difficulty"));
              this.party_id = ParseNullableInt(GetItem(dict, "party_id"));
              this.mission_status = ParseString(GetItem(dict, "mission_status"));
              this.result = ParseString(GetItem(dict, "result"));
              this.enemy_drop = GetList<QuestEnemyDrop>(dict, "enemy_drop", (object o) => new QuestEnemyDrop((IDictionary) o));
              this.character_exp = ParseInt(GetItem(dict, "character_exp"));
              this.level_up_count = ParseInt(GetItem(dict, "level_up_count"));
              this.stage_drop = ParseNullableString(GetItem(dict, "stage_drop"));
              this.cleared = ParseNullableBool(GetItem(dict, "cleared"));
              this.score = ParseNullableInt(GetItem(dict, "score"));
              this.total_coin = ParseInt(GetItem(dict, "total_coin"));
              // Always builds a SimplePerson from whatever the key holds, even when it is missing.
              // Only random_drop, two lines below, is guarded by a null check.
              this.friend_person = new SimplePerson((IDictionary) GetItem(dict, "friend_person"));
              this.random_drop = GetItem(dict, "random_drop") == null ? null : new QuestStageDropMaster((IDictionary) GetItem(dict, "random_drop"));
              // Built the same way as friend_person, with no null guard on the key's value.
              this.partner_character = new PersonCharacter((IDictionary) GetItem(dict, "partner_character"));
        }
        
        /// <summary>
        /// Prints all eighteen fields in declaration order. enemy_drop prints as its list type
        /// name.
        /// </summary>
        public override string ToString() {
                return string.Concat(new object[] {
                        "PersonQuestHistory(id=",
                        this.id,
                        ", person_id=",
                        this.person_id,
                        ", area_id=",
                        this.area_id,
                        ", stage_id=",
                        this.stage_id,
                        ", difficulty=",
                        this.difficulty,
                        ", party_id=",
                        this.party_id,
                        ", mission_status=",
                        this.mission_status,
                        ", result=",
                        this.result,
                        ", enemy_drop=",
                        this.enemy_drop,
                        ", character_exp=",
                        this.character_exp,
                        ", level_up_count=",
                        this.level_up_count,
                        ", stage_drop=",
                        this.stage_drop,
                        ", cleared=",
                        this.cleared,
                        ", score=",
                        this.score,
                        ", total_coin=",
                        this.total_coin,
                        ", friend_person=",
                        this.friend_person,
                        ", random_drop=",
                        this.random_drop,
                        ", partner_character=",
                        this.partner_character,
                        ")"});
        }
        
        /// <summary>
        /// Needs friend_person and partner_character to be set, because it calls their Serialize
        /// methods directly. A null value there throws NullReferenceException, while a null
        /// random_drop becomes a null entry.
        /// </summary>
        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object> {{"id",(object)this.id}, {"person_id",(object)this.person_id}, {"area_id",(object)this.area_id}, {"stage_id",(object)this.stage_id}, {"difficulty",(object)(int) this.difficulty}, {"party_id",(object)this.party_id}, {"mission_status",(object)this.mission_status}, {"result",(object)this.result}, {"enemy_drop",(object)SerializeList<QuestEnemyDrop>(this.enemy_drop)}, {"character_exp",(object)this.character_exp}, {"level_up_count",(object)this.level_up_count}, {"stage_drop",(object)this.stage_drop}, {"cleared",(object)this.cleared}, {"score",(object)this.score}, {"total_coin",(object)this.total_coin}, {"friend_person",(object)this.friend_person.Serialize()}, {"random_drop",(object)(this.random_drop == null ? (object)null : this.random_drop.Serialize())}, {"partner_character",(object)this.partner_character.Serialize()}};
        }
        
        /// <summary>
        /// The order here fixes the stream layout for all eighteen fields. Deserialize must read
        /// them in exactly this sequence and with the same types.
        /// </summary>
        public void Serialize(MemoryStream ms) {
              PhotonSerializeUtil.Write(ms, id);
              PhotonSerializeUtil.Write(ms, person_id);
              PhotonSerializeUtil.Write(ms, area_id);
              PhotonSerializeUtil.Write(ms, stage_id);
              // The enum goes out as an int, matching ReadEnum<DifficultyCode> in Deserialize.
              PhotonSerializeUtil.Write(ms, (int) difficulty);
              PhotonSerializeUtil.Write(ms, party_id);
              PhotonSerializeUtil.Write(ms, mission_status);
              PhotonSerializeUtil.Write(ms, result);
              PhotonSerializeUtil.WriteClassList(ms, enemy_drop);
              PhotonSerializeUtil.Write(ms, character_exp);
              PhotonSerializeUtil.Write(ms, level_up_count);
              PhotonSerializeUtil.Write(ms, stage_drop);
              PhotonSerializeUtil.Write(ms, cleared);
              PhotonSerializeUtil.Write(ms, score);
              PhotonSerializeUtil.Write(ms, total_coin);
              // The three nested objects are written one after another with the generic Write.
              // Deserialize reads each back with ReadClass of its own type, in the same order.
              PhotonSerializeUtil.Write(ms, friend_person);
              PhotonSerializeUtil.Write(ms, random_drop);
              PhotonSerializeUtil.Write(ms, partner_character);
        }
        
        /// <summary>
        /// Follows Serialize(MemoryStream) exactly. Changing the order or type of any one Read
        /// shifts every value read after it.
        /// </summary>
        public void Deserialize(MemoryStream ms) {
              id = PhotonSerializeUtil.ReadInt(ms);
              person_id = PhotonSerializeUtil.ReadInt(ms);
              area_id = PhotonSerializeUtil.ReadInt(ms);
              stage_id = PhotonSerializeUtil.ReadInt(ms);
              difficulty = PhotonSerializeUtil.ReadEnum<DifficultyCode>(ms);
              party_id = PhotonSerializeUtil.ReadNullable<int>(ms);
              mission_status = PhotonSerializeUtil.ReadString(ms);
              result = PhotonSerializeUtil.ReadString(ms);
              enemy_drop = PhotonSerializeUtil.ReadClassList<QuestEnemyDrop>(ms);
              character_exp = PhotonSerializeUtil.ReadInt(ms);
              level_up_count = PhotonSerializeUtil.ReadInt(ms);
              // stage_drop is read back as a string, the pair of the string written in
              // Serialize(MemoryStream).
              stage_drop = PhotonSerializeUtil.ReadString(ms);
              cleared = PhotonSerializeUtil.ReadNullable<bool>(ms);
              score = PhotonSerializeUtil.ReadNullable<int>(ms);
              total_coin = PhotonSerializeUtil.ReadInt(ms);
              friend_person = PhotonSerializeUtil.ReadClass<SimplePerson>(ms);
              random_drop = PhotonSerializeUtil.ReadClass<QuestStageDropMaster>(ms);
              partner_character = PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
        }
    }
    
    /// <summary>
    /// クエスト進行中
    /// </summary>
    [Serializable]
    public class PersonQuestProgress : IDLiteBase, IPhotonSerializable {
        /// <summary>
        /// State of a quest that is still running: ids for the stage, area, party and battle, the
        /// partner's person id and character, how many continues were used, and a result string.
        /// </summary>
        public int id;
        public int stage_id;
        public int area_id;
        public DifficultyCode difficulty;
        /// <summary>
        /// A plain int here, unlike the nullable party_id in PersonQuestHistory. The dictionary and
        /// stream paths both treat it as non-nullable.
        /// </summary>
        public int party_id;
        public int battle_id;
        public int partner_person_id;
        /// <summary>
        /// Parsed, written and read as an ordinary int. Nothing in this class limits its range.
        /// </summary>
        public int continue_count;
        public PersonCharacter partner_character;
        public string result;
        
        public PersonQuestProgress()
        {
        }
        
        /// <summary>
        /// Stores each argument as given. partner_character is stored by reference.
        /// </summary>
        public PersonQuestProgress(int id, int stage_id, int area_id, DifficultyCode difficulty, int party_id, int battle_id, int partner_person_id, int continue_count, PersonCharacter partner_character, string result)
        {
              this.id = id;
              this.stage_id = stage_id;
              this.area_id = area_id;
              this.difficulty = difficulty;
              this.party_id = party_id;
              this.battle_id = battle_id;
              this.partner_person_id = partner_person_id;
              this.continue_count = continue_count;
              this.partner_character = partner_character;
              this.result = result;
        }
        
        /// <summary>
        /// Fills every field from the dictionary. partner_character is always built from its key's
        /// value, with no null check.
        /// </summary>
        public PersonQuestProgress(IDictionary dict) {
              this.id = ParseInt(GetItem(dict, "id"));
              this.stage_id = ParseInt(GetItem(dict, "stage_id"));
              this.area_id = ParseInt(GetItem(dict, "area_id"));
              this.difficulty = (DifficultyCode) ParseInt(GetItem(dict, "difficulty"));
              this.party_id = ParseInt(GetItem(dict, "party_id"));
              this.battle_id = ParseInt(GetItem(dict, "battle_id"));
              this.partner_person_id = ParseInt(GetItem(dict, "partner_person_id"));
              this.continue_count = ParseInt(GetItem(dict, "continue_count"));
              // The same unguarded construction as in PersonQuestHistory. Serialize() later calls
              // this object's Serialize method directly.
              this.partner_character = new PersonCharacter((IDictionary) GetItem(dict, "partner_character"));
              this.result = ParseString(GetItem(dict, "result"));
        }
        
        /// <summary>
        /// Lists every field in declaration order. partner_character prints through its own
        /// ToString.
        /// </summary>
        public override string ToString() {
                return string.Concat(new object[] {
                        "PersonQuestProgress(id=",
                        this.id,
                        ", stage_id=",
                        this.stage_id,
                        ", area_id=",
                        this.area_id,
                        ", difficulty=",
                        this.difficulty,
                        ", party_id=",
                        this.party_id,
                        ", battle_id=",
                        this.battle_id,
                        ", partner_person_id=",
                        this.partner_person_id,
                        ", continue_count=",
                        this.continue_count,
                        ", partner_character=",
                        this.partner_character,
                        ", result=",
                        this.result,
                        ")"});
        }
        
        /// <summary>
        /// difficulty is stored as an int, and partner_character must be non-null here because its
        /// Serialize method is called without a check.
        /// </summary>
        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object> {{"id",(object)this.id}, {"stage_id",(object)this.stage_id}, {"area_id",(object)this.area_id}, {"difficulty",(object)(int) this.difficulty}, {"party_id",(object)this.party_id}, {"battle_id",(object)this.battle_id}, {"partner_person_id",(object)this.partner_person_id}, {"continue_count",(object)this.continue_count}, {"partner_character",(object)this.partner_character.Serialize()}, {"result",(object)this.result}};
        }
        
        /// <summary>
        /// Writes the ten fields in declaration order. The nested partner_character sits between
        /// continue_count and result, and Deserialize must keep that position.
        /// </summary>
        public void Serialize(MemoryStream ms) {
              PhotonSerializeUtil.Write(ms, id);
              PhotonSerializeUtil.Write(ms, stage_id);
              PhotonSerializeUtil.Write(ms, area_id);
              PhotonSerializeUtil.Write(ms, (int) difficulty);
              PhotonSerializeUtil.Write(ms, party_id);
              PhotonSerializeUtil.Write(ms, battle_id);
              PhotonSerializeUtil.Write(ms, partner_person_id);
              PhotonSerializeUtil.Write(ms, continue_count);
              PhotonSerializeUtil.Write(ms, partner_character);
              PhotonSerializeUtil.Write(ms, result);
        }
        
        /// <summary>
        /// Reads the fields back in the same order they were written: ints, then the enum, then the
        /// nested class, then the result string.
        /// </summary>
        public void Deserialize(MemoryStream ms) {
              id = PhotonSerializeUtil.ReadInt(ms);
              stage_id = PhotonSerializeUtil.ReadInt(ms);
              area_id = PhotonSerializeUtil.ReadInt(ms);
              difficulty = PhotonSerializeUtil.ReadEnum<DifficultyCode>(ms);
              party_id = PhotonSerializeUtil.ReadInt(ms);
              battle_id = PhotonSerializeUtil.ReadInt(ms);
              partner_person_id = PhotonSerializeUtil.ReadInt(ms);
              continue_count = PhotonSerializeUtil.ReadInt(ms);
              partner_character = PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
              result = PhotonSerializeUtil.ReadString(ms);
        }
    }
}
