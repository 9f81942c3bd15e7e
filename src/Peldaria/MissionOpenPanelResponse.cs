/*
 * Combines a current card, a MissionBingoResult and an optional second card. The nested result
 * brings its own five-field layout into this type's dictionary and stream forms. Of the three
 * fields, next_card alone may be null, and only it is null-checked in the dictionary paths.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MissionOpenPanelResponse : IDLiteBase, IPhotonSerializable
    {

        public MissionBingoCard card;
        public MissionBingoResult result;
        public MissionBingoCard next_card;

        public MissionOpenPanelResponse() { }
        public MissionOpenPanelResponse(
            MissionBingoCard card,
            MissionBingoResult result,
            MissionBingoCard next_card)
        {
            this.card = card;
            this.result = result;
            this.next_card = next_card;
        }
        public MissionOpenPanelResponse(IDictionary dict) : base(dict)
        {
            // card and result are built without a null check, so both must be present in the
            // dictionary. Serialize() also dereferences both directly.
            card = new MissionBingoCard((IDictionary)GetItem(dict, "card"));
            result = new MissionBingoResult((IDictionary)GetItem(dict, "result"));
            // A missing or null next_card entry leaves the field null, and Serialize() writes it
            // back as null under the same key.
            next_card = (GetItem(dict, "next_card") == null) ? null : new MissionBingoCard((IDictionary)GetItem(dict, "next_card"));
        }

        public override string ToString()
        {
            return "MissionOpenPanelResponse(" +
                "card=" + card +
                ", result=" + result +
                ", next_card=" + next_card +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "card", card.Serialize() },
                { "result", result.Serialize() },
                { "next_card", (next_card == null) ? null : next_card.Serialize() },
            };
        }

        /// <summary>
        /// The layout is card, then result, then next_card. The result's own fields are written in
        /// the middle, so any change to MissionBingoResult's stream layout moves where next_card
        /// begins.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, card);
            PhotonSerializeUtil.Write(ms, result);
            PhotonSerializeUtil.Write(ms, next_card);
        }
        public void Deserialize(MemoryStream ms)
        {
            // The same type is read twice, and the position alone decides which read fills card
            // and which fills next_card.
            card = PhotonSerializeUtil.ReadClass<MissionBingoCard>(ms);
            result = PhotonSerializeUtil.ReadClass<MissionBingoResult>(ms);
            next_card = PhotonSerializeUtil.ReadClass<MissionBingoCard>(ms);
        }
    }
}
