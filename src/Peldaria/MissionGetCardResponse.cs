/*
 * Wraps a bingo card, a list of MissionProgress entries and an integer point count. It converts
 * them to and from a decoded dictionary and a binary stream in the same pattern as the other types
 * here. Unlike the optional objects elsewhere, the card is handled with no null check in every
 * path except the stream ones.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MissionGetCardResponse : IDLiteBase, IPhotonSerializable
    {

        public MissionBingoCard card;
        public List<MissionProgress> mission_progress_list;
        public int challenge_point;

        public MissionGetCardResponse() { }
        public MissionGetCardResponse(
            MissionBingoCard card,
            List<MissionProgress> mission_progress_list,
            int challenge_point)
        {
            this.card = card;
            this.mission_progress_list = mission_progress_list;
            this.challenge_point = challenge_point;
        }
        /// <summary>
        /// The dictionary is passed to the base constructor first, and then this type's own keys
        /// are read from it.
        /// </summary>
        public MissionGetCardResponse(IDictionary dict) : base(dict)
        {
            // The card is built unconditionally, so a dictionary without one cannot yield a null
            // card here. Serialize() likewise calls card.Serialize() directly, so card must be
            // non-null before that call.
            card = new MissionBingoCard((IDictionary)GetItem(dict, "card"));
            mission_progress_list = GetList(dict, "mission_progress_list", (o) => new MissionProgress((IDictionary)o));
            challenge_point = ParseInt(GetItem(dict, "challenge_point"));
        }

        public override string ToString()
        {
            return "MissionGetCardResponse(" +
                "card=" + card +
                ", mission_progress_list=" + mission_progress_list +
                ", challenge_point=" + challenge_point +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "card", card.Serialize() },
                { "mission_progress_list", SerializeList(mission_progress_list) },
                { "challenge_point", challenge_point },
            };
        }

        /// <summary>
        /// The layout is card, then list, then int. Deserialize(MemoryStream) relies on that exact
        /// order.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, card);
            PhotonSerializeUtil.WriteClassList(ms, mission_progress_list);
            PhotonSerializeUtil.Write(ms, challenge_point);
        }
        public void Deserialize(MemoryStream ms)
        {
            // These reads mirror the three writes above. An extra or missing field on either side
            // shifts every later read.
            card = PhotonSerializeUtil.ReadClass<MissionBingoCard>(ms);
            mission_progress_list = PhotonSerializeUtil.ReadClassList<MissionProgress>(ms);
            challenge_point = PhotonSerializeUtil.ReadInt(ms);
        }
    }
}
