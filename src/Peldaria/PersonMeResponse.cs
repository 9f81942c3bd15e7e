/*
 * Collects the player's whole state returned by one request: battle parties, items, accessories,
 * the private profile, characters, seen scenarios, open special areas, data links and per-area
 * quest status. The dictionary constructor also passes the dictionary to the base class, and it
 * turns each list entry into its typed object; for characters this includes loading their master
 * data. The getters return the stored list references. The Serialize pair writes and reads the
 * same nine fields in one fixed order.
 */
namespace Peldaria
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using Jalvezo.Common;

    [Serializable]
    public class PersonMeResponse : IDLiteBase, IPhotonSerializable, IUserResponse
    {
        public List<PersonBattleParty> parties;
        public List<PersonItem> items;
        public List<PersonAccessory> accessories;
        public PrivatePerson person;
        public List<PersonCharacter> characters;
        public List<int> seen_scenario_ids;
        public List<int> opening_special_area_ids;
        public List<DataLink> data_links;
        public List<PersonQuestAreaDifficulty> quest_status;
        public PersonMeResponse() { }

        public PersonMeResponse(List<PersonBattleParty> parties, List<PersonItem> items, List<PersonAccessory> accessories, PrivatePerson person, List<PersonCharacter> characters, List<int> seen_scenario_ids, List<int> opening_special_area_ids, List<DataLink> data_links, List<PersonQuestAreaDifficulty> quest_status)
        {
            this.parties = parties;
            this.items = items;
            this.accessories = accessories;
            this.person = person;
            this.characters = characters;
            this.seen_scenario_ids = seen_scenario_ids;
            this.opening_special_area_ids = opening_special_area_ids;
            this.data_links = data_links;
            this.quest_status = quest_status;
        }

        /// <summary>
        /// The dictionary is handed to the base constructor before any of the fields below are
        /// read.
        /// </summary>
        public PersonMeResponse(IDictionary dict)
          : base(dict)
        {
            this.parties = GetList<PersonBattleParty>(dict, "parties", (o) =>
            {
                return new PersonBattleParty((IDictionary)o);
            });
            this.items = GetList<PersonItem>(dict, "items", (o) =>
            {
                return new PersonItem((IDictionary)o);
            });
            this.accessories = GetList<PersonAccessory>(dict, "accessories", (o) =>
            {
                return new PersonAccessory((IDictionary)o);
            });
            // The person entry is read without a null check, so this constructor needs it to be
            // present.
            this.person = new PrivatePerson((IDictionary)GetItem(dict, "person"));
            // Each PersonCharacter constructor runs Initialize, so parsing a response opens one
            // master connection per character.
            this.characters = GetList<PersonCharacter>(dict, "characters", (o) =>
            {
                return new PersonCharacter((IDictionary)o);
            });
            // Scenario and area ids arrive as loose values and are converted with ParseInt instead
            // of being wrapped in objects.
            this.seen_scenario_ids = GetList<int>(dict, "seen_scenario_ids", (o) =>
            {
                return ParseInt(o);
            });
            this.opening_special_area_ids = GetList<int>(dict, "opening_special_area_ids", (o) =>
            {
                return ParseInt(o);
            });
            this.data_links = GetList<DataLink>(dict, "data_links", (o) =>
            {
                return new DataLink((IDictionary)o);
            });
            this.quest_status = GetList<PersonQuestAreaDifficulty>(dict, "quest_status", (o) =>
            {
                return new PersonQuestAreaDifficulty((IDictionary)o);
            });
        }

        /// <summary>
        /// These getters return the stored lists themselves, so any change a caller makes to a list
        /// also shows up in this response.
        /// </summary>
        public List<PersonBattleParty> GetParties()
        {
            return this.parties;
        }

        public List<PersonItem> GetItems() 
        {
        	return this.items;
        }

        public List<PersonAccessory> GetAccessories()
        {
          return this.accessories;
        }

        public PrivatePerson GetPerson()
        {
          return this.person;
        }

        public List<PersonCharacter> GetCharacters()
        {
          return this.characters;
        }

        public List<PersonQuestAreaDifficulty> GetQuestStatus()
        {
            return this.quest_status;
        }

        public List<int> GetSeenScenarioIds()
        {
            return this.seen_scenario_ids;
        }

        public List<int> GetOpenSpecialAreaIds()
        {
            return this.opening_special_area_ids;
        }

        public List<DataLink> GetDataLinks()
        {
            return this.data_links;
        }
        public override string ToString()
        {
        	return string.Format("PersonMeResponse(parties={0}, items={1}, accessories={2}, person={3}, characters={4}, seen_scenario_ids={5}, opening_special_area_ids={6}, data_links={7}, quest_status={8})",
        		this.parties,
        		this.items,
        		this.accessories,
        		this.person,
        		this.characters,
        		this.seen_scenario_ids,
        		this.opening_special_area_ids,
        		this.data_links,
        		this.quest_status);
        }
        public override Dictionary<string, object> Serialize()
        {
        	// Nested objects go through their own Serialize, while the two int lists are stored
        	// unchanged.
        	return new Dictionary<string, object>{{"parties", SerializeList<PersonBattleParty>(this.parties)},{"items", SerializeList<PersonItem>(this.items)},{"accessories", SerializeList<PersonAccessory>(this.accessories)},{"person", this.person.Serialize()},{"characters", SerializeList<PersonCharacter>(this.characters)},{"seen_scenario_ids", this.seen_scenario_ids},{"opening_special_area_ids", this.opening_special_area_ids},{"data_links", SerializeList<DataLink>(this.data_links)},{"quest_status", SerializeList<PersonQuestAreaDifficulty>(this.quest_status)}};
        }

        public void Serialize(System.IO.MemoryStream ms)
        {
      // The order of these writes is the stream layout, and the two id lists use value-list writes
      // instead of class-list writes.
      PhotonSerializeUtil.WriteClassList<PersonBattleParty>(ms, this.parties);
      PhotonSerializeUtil.WriteClassList<PersonItem>(ms, this.items);
      PhotonSerializeUtil.WriteClassList<PersonAccessory>(ms, this.accessories);
      PhotonSerializeUtil.Write(ms, this.person);
      PhotonSerializeUtil.WriteClassList<PersonCharacter>(ms, this.characters);
      PhotonSerializeUtil.WriteValueList<Int32>(ms, this.seen_scenario_ids);
      PhotonSerializeUtil.WriteValueList<Int32>(ms, this.opening_special_area_ids);
      PhotonSerializeUtil.WriteClassList<DataLink>(ms, this.data_links);
      PhotonSerializeUtil.WriteClassList<PersonQuestAreaDifficulty>(ms, this.quest_status);
        }

        public void Deserialize(System.IO.MemoryStream ms)
        {
      // Reads mirror Serialize field by field; reordering either side breaks every stream written
      // by the other.
      this.parties = PhotonSerializeUtil.ReadClassList<PersonBattleParty>(ms);
      this.items = PhotonSerializeUtil.ReadClassList<PersonItem>(ms);
      this.accessories = PhotonSerializeUtil.ReadClassList<PersonAccessory>(ms);
      this.person = PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
      this.characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
      this.seen_scenario_ids = PhotonSerializeUtil.ReadValueList<Int32>(ms);
      this.opening_special_area_ids = PhotonSerializeUtil.ReadValueList<Int32>(ms);
      this.data_links = PhotonSerializeUtil.ReadClassList<DataLink>(ms);
      this.quest_status = PhotonSerializeUtil.ReadClassList<PersonQuestAreaDifficulty>(ms);
        }
    }
}
