/*
 * Holds the QuestEnemyMaster entries that make up one enemy group. The list moves under the
 * "enemy_list" key in a dictionary, or as one class list in a stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class QuestEnemyGroupMaster : IDLiteBase, IPhotonSerializable {

        public System.Collections.Generic.List<QuestEnemyMaster> enemy_list;

        public QuestEnemyGroupMaster() {
        }

        public QuestEnemyGroupMaster(System.Collections.Generic.List<QuestEnemyMaster> enemy_list) {
            // The caller's list is held by reference, not copied.
            this.enemy_list = enemy_list;
        }

        public QuestEnemyGroupMaster(IDictionary dict) {
            // Each element must be a dictionary, which is passed to QuestEnemyMaster's
            // constructor.
            enemy_list = GetList(dict, "enemy_list", o => new QuestEnemyMaster((IDictionary)o));
        }

        public override string ToString() {
            return "QuestEnemyGroupMaster(enemy_list=" + enemy_list + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "enemy_list", SerializeList(enemy_list) },
            };
        }

        public void Serialize(MemoryStream ms) {
            // The group is written as a single class list, so its layout is whatever each
            // QuestEnemyMaster writes.
            PhotonSerializeUtil.WriteClassList(ms, enemy_list);
        }

        public void Deserialize(MemoryStream ms) {
            enemy_list = PhotonSerializeUtil.ReadClassList<QuestEnemyMaster>(ms);
        }

    }

}
