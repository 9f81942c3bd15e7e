/*
 * Carries two lists, PersonCharacter objects and QuestEnemyGroupMaster objects, and converts them
 * between dictionary and stream forms. The dictionary constructor builds each element from its own
 * sub-dictionary. Serialize() uses SerializeList, and the stream methods write and read the two
 * lists one after the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Jalvezo.Common;

#pragma warning disable 0219
#pragma warning disable 0108

namespace Peldaria {

  [Serializable]
  public class TutorialQuestResponse : IDLiteBase, IPhotonSerializable {
    public List<PersonCharacter> characters;
    public List<QuestEnemyGroupMaster> enemy_groups;

    public TutorialQuestResponse() {}
    public TutorialQuestResponse(List<PersonCharacter> characters, List<QuestEnemyGroupMaster> enemy_groups) {
      this.characters = characters;
      this.enemy_groups = enemy_groups;
    }
    public TutorialQuestResponse(IDictionary dict) : base(dict) {
      // Each element of both lists is cast to IDictionary, so every entry under "characters" and
      // "enemy_groups" must be a dictionary.
      characters = GetList<PersonCharacter>(dict, "characters", (o) => (new PersonCharacter((IDictionary)o)));
      enemy_groups = GetList<QuestEnemyGroupMaster>(dict, "enemy_groups", (o) => (new QuestEnemyGroupMaster((IDictionary)o)));
    }

    public override string ToString() {
      // Both lists print as their type names, because concatenation calls List.ToString.
      return "TutorialQuestResponse(characters=" + characters + ", enemy_groups=" + enemy_groups + ")";
    }

    #region implemented abstract members of IDLiteBase

    public override Dictionary<string, object> Serialize() {
      return new Dictionary<string, object>() {
        {"characters", SerializeList<PersonCharacter>(characters)},
        {"enemy_groups", SerializeList<QuestEnemyGroupMaster>(enemy_groups)}
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    /// <summary>
    /// Writes characters first and enemy_groups second. Deserialize reads in that same order, since
    /// the stream has no keys to tell the lists apart.
    /// </summary>
    public void Serialize(MemoryStream ms) {
      PhotonSerializeUtil.WriteClassList(ms, characters);
      PhotonSerializeUtil.WriteClassList(ms, enemy_groups);
    }

    public void Deserialize(MemoryStream ms) {
      characters = PhotonSerializeUtil.ReadClassList<PersonCharacter>(ms);
      enemy_groups = PhotonSerializeUtil.ReadClassList<QuestEnemyGroupMaster>(ms);
    }

    #endregion
  }
}
