/*
 * Holds the player's high score and friends' results for a stage ranking. An instance is filled
 * from fields, from a dictionary or from a binary stream. Results merges the friend entries and
 * the local player's own entry into one list of QuestStageResult. That list is built on first read
 * and cached.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Jalvezo.Common;


namespace Peldaria
{
    [System.Serializable]
    public class QuestStageRankingResponse : IDLiteBase, IPhotonSerializable
    {
        public int my_highscore;
        public List<FriendQuestStageResult> friend_result;


        public QuestStageRankingResponse()
        {
        }

        public QuestStageRankingResponse(int my_highscore, List<FriendQuestStageResult> friend_result)
        {
            this.my_highscore = my_highscore;
            this.friend_result = friend_result;
        }

        public QuestStageRankingResponse(IDictionary dict) : base(dict)
        {
            my_highscore = ParseInt(GetItem(dict, "my_highscore"));
            friend_result = GetList<FriendQuestStageResult>(dict, "friend_result", o => new FriendQuestStageResult((IDictionary)o));
        }


        /// <summary>
        /// Null until Results is first read, and then reused.
        /// </summary>
        private List<QuestStageResult> results;
        public List<QuestStageResult> Results
        {
            get
            {
                if (results != null)
                {
                    return results;
                }
                // Built only once, so a later change to friend_result or to the user's party does
                // not change the list.
                results = CreateResults();
                return results;
            }
        }
        private List<QuestStageResult> CreateResults()
        {
            // Friend entries come first, in friend_result order, and the player's own entry is
            // added last; there is no sorting here. For example, 3 friends give 4 entries, with
            // the player's entry at index 3. A null friend_result makes Select throw.
            var list = friend_result.Select(result =>
                new QuestStageResult(
                    result.friend_person.leader,
                    result.friend_person.leader.CurrentJob,
                    result.friend_person.name,
                    result.highscore
                )).ToList();
            // Uses the leader of the first party in User.Instance, so at least one party must
            // exist when Results is first read.
            var my = new QuestStageResult(
                User.Instance.Parties[0].leader.CharacterInfo,
                User.Instance.Parties[0].leader.JobInfo,
                User.Instance.PersonInfo.name,
                my_highscore
            );
            list.Add(my);
            return list;
        }


        public override string ToString()
        {
            return "QuestStageRankingResponse(" +
                "my_highscore=" + my_highscore + ", " +
                "friend_result=" + friend_result + ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            var dict = new Dictionary<string, object>
            {
                { "my_highscore", my_highscore },
                { "friend_result", SerializeList<FriendQuestStageResult>(friend_result) },
            };
            return dict;
        }

        /// <summary>
        /// Writes my_highscore and then friend_result, the same order Deserialize reads them.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, my_highscore);
            PhotonSerializeUtil.WriteClassList(ms, friend_result);
        }

        public void Deserialize(MemoryStream ms)
        {
            my_highscore = PhotonSerializeUtil.ReadInt(ms);
            friend_result = PhotonSerializeUtil.ReadClassList<FriendQuestStageResult>(ms);
        }
    }
}
