/*
 * Describes one enemy drop as a long enemy_m_id, an int coin and an int item_m_id, in dictionary
 * and binary form. The binary layout is one long followed by two ints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Jalvezo.Common;

namespace Peldaria {

    [Serializable()]
    public class QuestEnemyDrop : IDLiteBase, IPhotonSerializable {

        /// <summary>
        /// Stored as long, so Write selects its long overload and Deserialize uses ReadLong.
        /// Changing this to int would switch the writer's overload while the reader still read a
        /// long.
        /// </summary>
        public long enemy_m_id;
        public int coin;
        public int item_m_id;

        public QuestEnemyDrop() {
        }

        public QuestEnemyDrop(long enemy_m_id, int coin, int item_m_id) {
            this.enemy_m_id = enemy_m_id;
            this.coin = coin;
            this.item_m_id = item_m_id;
        }

        public QuestEnemyDrop(IDictionary dict) {
            // ParseLong here matches the long field, while the other two keys go through ParseInt.
            enemy_m_id = ParseLong(GetItem(dict, "enemy_m_id"));
            coin = ParseInt(GetItem(dict, "coin"));
            item_m_id = ParseInt(GetItem(dict, "item_m_id"));
        }

        public override string ToString() {
            return "QuestEnemyDrop(enemy_m_id=" + enemy_m_id + ", coin=" + coin + ", item_m_id=" + item_m_id + ")";
        }

        public override Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                { "enemy_m_id", enemy_m_id },
                { "coin", coin },
                { "item_m_id", item_m_id },
            };
        }

        public void Serialize(MemoryStream ms) {
            PhotonSerializeUtil.Write(ms, enemy_m_id);
            PhotonSerializeUtil.Write(ms, coin);
            PhotonSerializeUtil.Write(ms, item_m_id);
        }

        public void Deserialize(MemoryStream ms) {
            // Fields are read in the order long, int, int to match Serialize(MemoryStream); coin
            // and item_m_id are both ints, so swapping them would go unnoticed.
            enemy_m_id = PhotonSerializeUtil.ReadLong(ms);
            coin = PhotonSerializeUtil.ReadInt(ms);
            item_m_id = PhotonSerializeUtil.ReadInt(ms);
        }

    }

}
