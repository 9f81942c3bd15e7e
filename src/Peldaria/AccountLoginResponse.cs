/*
 * Carries what a login returns: parties, items, accessories, the player's profile, quest progress
 * and status, characters, seen scenario and open special area ids, data links, and chat and lobby
 * server strings. It can be built empty, from explicit values, or from a parsed dictionary. It
 * writes itself out either as a dictionary or into a MemoryStream. Deserialize reads the stream
 * fields in the order Serialize writes them, so the two methods must change together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Peldaria;
using Jalvezo.Common;
namespace Peldaria {
[System.Serializable]
public class AccountLoginResponse : IDLiteBase, IPhotonSerializable, IUserResponse
{
  public List<PersonBattleParty> parties;

  public List<PersonItem> items;

  public List<PersonAccessory> accessories;

  public PrivatePerson person;

  public PersonQuestProgress quest_progress;

  public List<PersonCharacter> characters;

  public List<int> opening_special_area_ids;

  public List<int> seen_scenario_ids;

  public List<PersonQuestAreaDifficulty> quest_status;

  public List<DataLink> data_links;

  public string chat_app_code;

  public string chat_ws_server;

  public string wsnet_lobby_server;


  /// <summary>
  /// Leaves every field null, ready for Deserialize to fill from a stream.
  /// </summary>
  public AccountLoginResponse()
  {

  }


  /// <summary>
  /// Stores each argument as given. The lists are assigned by reference, not copied.
  /// </summary>
  public AccountLoginResponse(List<PersonBattleParty> parties, List<PersonItem> items, List<PersonAccessory> accessories, PrivatePerson person, PersonQuestProgress quest_progress, List<PersonCharacter> characters, List<int> opening_special_area_ids, List<int> seen_scenario_ids, List<PersonQuestAreaDifficulty> quest_status, List<DataLink> data_links, string chat_app_code, string chat_ws_server, string wsnet_lobby_server)
  {
    this.parties = parties;
    this.items = items;
    this.accessories = accessories;
    this.person = person;
    this.quest_progress = quest_progress;
    this.characters = characters;
    this.opening_special_area_ids = opening_special_area_ids;
    this.seen_scenario_ids = seen_scenario_ids;
    this.quest_status = quest_status;
    this.data_links = data_links;
    this.chat_app_code = chat_app_code;
    this.chat_ws_server = chat_ws_server;
    this.wsnet_lobby_server = wsnet_lobby_server;
  }


  /// <summary>
  /// Reads each field from its key in dict. Lists are built element by element with a converter,
  /// and nested objects come from their own sub-dictionaries.
  /// </summary>
  public AccountLoginResponse(System.Collections.IDictionary dict) : base(dict)
  {
    this.parties = IDLiteBase.GetList<PersonBattleParty>(dict, "parties", o => new PersonBattleParty((System.Collections.IDictionary)o));
    this.items = IDLiteBase.GetList<PersonItem>(dict, "items", o => new PersonItem((System.Collections.IDictionary)o));
    this.accessories = IDLiteBase.GetList<PersonAccessory>(dict, "accessories", o => new PersonAccessory((System.Collections.IDictionary)o));
    this.person = new PrivatePerson((System.Collections.IDictionary)GetItem(dict, "person"));
    // quest_progress is optional. A missing or null entry leaves the field null instead of
    // building an object.
    this.quest_progress = GetItem(dict, "quest_progress") == null ? null : new PersonQuestProgress((System.Collections.IDictionary)GetItem(dict, "quest_progress"));
    this.characters = IDLiteBase.GetList<PersonCharacter>(dict, "characters", o => new PersonCharacter((System.Collections.IDictionary)o));
    this.opening_special_area_ids = IDLiteBase.GetList<int>(dict, "opening_special_area_ids", o => ParseInt(o));
    this.seen_scenario_ids = IDLiteBase.GetList<int>(dict, "seen_scenario_ids", o => ParseInt(o));
    this.quest_status = IDLiteBase.GetList<PersonQuestAreaDifficulty>(dict, "quest_status", o => new PersonQuestAreaDifficulty((System.Collections.IDictionary)o));
    this.data_links = IDLiteBase.GetList<DataLink>(dict, "data_links", o => new DataLink((System.Collections.IDictionary)o));
    this.chat_app_code = ParseString(GetItem(dict, "chat_app_code"));
    this.chat_ws_server = ParseString(GetItem(dict, "chat_ws_server"));
    this.wsnet_lobby_server = ParseString(GetItem(dict, "wsnet_lobby_server"));
  }


  /// <summary>
  /// The getters return the stored lists themselves, so any change a caller makes alters this
  /// response.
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
    // String concatenation renders null fields as empty text.
    return "AccountLoginResponse(parties=" + this.parties + ", items=" + this.items + ", accessories=" + this.accessories + ", person=" + this.person + ", quest_progress=" + this.quest_progress + ", characters=" + this.characters + ", opening_special_area_ids=" + this.opening_special_area_ids + ", seen_scenario_ids=" + this.seen_scenario_ids + ", quest_status=" + this.quest_status + ", data_links=" + this.data_links + ", chat_app_code=" + this.chat_app_code + ", chat_ws_server=" + this.chat_ws_server + ", wsnet_lobby_server=" + this.wsnet_lobby_server + ")";
  }


  public override Dictionary<string, object> Serialize()
  {
    // Uses the same keys as the dictionary constructor. Int lists go in unchanged, object lists go
    // through SerializeList, and an absent quest_progress is written as null. person must be
    // non-null, because its Serialize is called directly.
    return new Dictionary<string, object>()
    {
      {"parties", IDLiteBase.SerializeList<PersonBattleParty>(this.parties)},
      {"items", IDLiteBase.SerializeList<PersonItem>(this.items)},
      {"accessories", IDLiteBase.SerializeList<PersonAccessory>(this.accessories)},
      {"person", this.person.Serialize()},
      {"quest_progress", this.quest_progress == null ? null : this.quest_progress.Serialize()},
      {"characters", IDLiteBase.SerializeList<PersonCharacter>(this.characters)},
      {"opening_special_area_ids", this.opening_special_area_ids},
      {"seen_scenario_ids", this.seen_scenario_ids},
      {"quest_status", IDLiteBase.SerializeList<PersonQuestAreaDifficulty>(this.quest_status)},
      {"data_links", IDLiteBase.SerializeList<DataLink>(this.data_links)},
      {"chat_app_code", this.chat_app_code},
      {"chat_ws_server", this.chat_ws_server},
      {"wsnet_lobby_server", this.wsnet_lobby_server}
    };
  }
  /// <summary>
  /// Writes the fields in a fixed order that Deserialize reads back. Adding or moving a field means
  /// making the identical change in both methods.
  /// </summary>
  public void Serialize(MemoryStream ms){PhotonSerializeUtil.WriteClassList<PersonBattleParty>(ms, this.parties);
PhotonSerializeUtil.WriteClassList<PersonItem>(ms, this.items);
PhotonSerializeUtil.WriteClassList<PersonAccessory>(ms, this.accessories);
PhotonSerializeUtil.Write(ms, this.person);
PhotonSerializeUtil.Write(ms, this.quest_progress);
PhotonSerializeUtil.WriteClassList<PersonCharacter>(ms, this.characters);
PhotonSerializeUtil.WriteValueList<int>(ms, this.opening_special_area_ids);
PhotonSerializeUtil.WriteValueList<int>(ms, this.seen_scenario_ids);
PhotonSerializeUtil.WriteClassList<PersonQuestAreaDifficulty>(ms, this.quest_status);
PhotonSerializeUtil.WriteClassList<DataLink>(ms, this.data_links);
PhotonSerializeUtil.Write(ms, this.chat_app_code);
PhotonSerializeUtil.Write(ms, this.chat_ws_server);
PhotonSerializeUtil.Write(ms, this.wsnet_lobby_server);
}

  /// <summary>
  /// Overwrites every field, reading in exactly the order Serialize writes.
  /// </summary>
  public void Deserialize(MemoryStream ms){this.parties = PhotonSerializeUtil.ReadClassList<PersonBattleParty>(ms);
this.items = PhotonSerializeUtil.ReadClassList<PersonItem>(ms);
this.accessories = PhotonSerializeUtil.ReadClassList<PersonAccessory>(ms);
this.person = PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
this.quest_progress = PhotonSerializeUtil.ReadClass<PersonQuestProgress>(ms);
this.characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
this.opening_special_area_ids = PhotonSerializeUtil.ReadValueList<int>(ms);
this.seen_scenario_ids = PhotonSerializeUtil.ReadValueList<int>(ms);
this.quest_status = PhotonSerializeUtil.ReadClassList<PersonQuestAreaDifficulty>(ms);
this.data_links = PhotonSerializeUtil.ReadClassList<DataLink>(ms);
this.chat_app_code = PhotonSerializeUtil.ReadString(ms);
this.chat_ws_server = PhotonSerializeUtil.ReadString(ms);
this.wsnet_lobby_server = PhotonSerializeUtil.ReadString(ms);
}
}
}
