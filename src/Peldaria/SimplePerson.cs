/*
 * Holds a short player profile for multiplayer lists: id, name, level, last login, leader
 * character and comment. Each constructor that takes data, and Deserialize, finishes by calling
 * Initialize. Initialize sets IsSupporter by checking whether the dummy partner master has an
 * entry whose id is this person's id negated. IsSupporter is never serialized, so it is recomputed
 * wherever an instance is rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvezo.Common;


namespace Peldaria
{
    /*!
     * @brief マルチプレイ用フレンドなどの簡易データ
     * サーバサイドと共有
     */
    [Serializable]
    public class SimplePerson : IDLiteBase, IPhotonSerializable
    {
        /// <summary>
        /// Besides being the user id, this value decides IsSupporter through DummyMasterId.
        /// </summary>
        public int id;                  //!< ユーザID
        public string name;             //!< 名前
        public int level;               //!< レベル
        public long last_login_at;      //!< 最終ログイン時刻
        public PersonCharacter leader;  //!< リーダー
        public string comment;          //!< コメント

        // サポータかどうか
        public bool IsSupporter { get; private set; }
        
        /// <summary>
        /// Initialize does not run here, so IsSupporter stays false until the fields are set some
        /// other way.
        /// </summary>
        public SimplePerson()
        {
        }
        
        public SimplePerson(int id,
                            string name,
                            int level,
                            long last_login_at,
                            PersonCharacter leader,
                            string comment)
        {
            this.id = id;
            this.name = name;
            this.level = level;
            this.last_login_at = last_login_at;
            this.leader = leader;
            this.comment = comment;
            
            Initialize();
        }
        
        public SimplePerson(IDictionary dict)
        {
            id = ParseInt(GetItem(dict, "id"));
            name = ParseString(GetItem(dict, "name"));
            level = ParseInt(GetItem(dict, "level"));
            last_login_at = ParseLong(GetItem(dict, "last_login_at"));
            leader = new PersonCharacter((IDictionary) GetItem(dict, "leader"));
            comment = ParseString(GetItem(dict, "comment"));
            
            Initialize();
        }

        /// <summary>
        /// Dummy partner entries are matched by the negated user id; for id 12 the key is -12.
        /// </summary>
        private int DummyMasterId
        {
            get
            {
                return -id;
            }
        }
        
        private void Initialize()
        {
            // Reads every dummy partner master entry each time a person is built. IsSupporter is
            // set to true if any entry's id equals DummyMasterId; for id 12, an entry with id -12
            // is needed.
            using (var connection = new DummyPartnerMasterConnection())
            {
                IsSupporter = connection.GetAll().Any(dummyMaster => DummyMasterId == dummyMaster.id);
            }
        }
        
        public override string ToString()
        {
            return "SimplePerson(id=" + id + ", name=" + name + ", level=" + level + ", last_login_at=" + last_login_at + ", leader=" + leader + ", comment=" + comment + ")";
        }
        
        /// <summary>
        /// IsSupporter is left out because the receiving side recomputes it. leader must be
        /// non-null, since Serialize is called on it directly.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"id", id},
                {"name", name},
                {"level", level},
                {"last_login_at", last_login_at},
                {"leader", leader.Serialize()},
                {"comment", comment},
            };
        }
        
        //--------------------------------------------------------------------------------
        // 【codegen】
        public void Serialize(MemoryStream ms)
        {
            // The write order must match the read order in Deserialize.
            PhotonSerializeUtil.Write(ms, id);
            PhotonSerializeUtil.Write(ms, name);
            PhotonSerializeUtil.Write(ms, level);
            PhotonSerializeUtil.Write(ms, last_login_at);
            PhotonSerializeUtil.Write(ms, leader);
            PhotonSerializeUtil.Write(ms, comment);
        }
        public void Deserialize(MemoryStream ms)
        {
            id = PhotonSerializeUtil.ReadInt(ms);
            name = PhotonSerializeUtil.ReadString(ms);
            level = PhotonSerializeUtil.ReadInt(ms);
            last_login_at = PhotonSerializeUtil.ReadLong(ms);
            leader = PhotonSerializeUtil.ReadClass<PersonCharacter>(ms);
            comment = PhotonSerializeUtil.ReadString(ms);
            
            // IsSupporter is not in the stream, so it is recomputed once all the fields have been
            // read.
            Initialize();
        }
    }
}
