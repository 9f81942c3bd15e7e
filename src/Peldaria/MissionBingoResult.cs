/*
 * Holds one panel, one incentive, two lists and a completion flag, and moves them between three
 * forms: the IDictionary constructor reads a decoded dictionary, Serialize() rebuilds such a
 * dictionary, and Serialize(MemoryStream) with Deserialize(MemoryStream) write and read a binary
 * stream. The two binary methods are a pair that must stay in step field for field.
 * MissionOpenPanelResponse embeds this type as its result field, so a change to its stream layout
 * also changes that response's layout.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MissionBingoResult : IDLiteBase, IPhotonSerializable
    {
        public MissionBingoPanel opened_panel;
        public IncentiveMaster incentive;
        public List<MissionBingoLine> opened_lines;
        public List<IncentiveMaster> bingo_incentives;
        public bool is_complete;

        public MissionBingoResult() { }
        public MissionBingoResult(
            MissionBingoPanel opened_panel,
            IncentiveMaster incentive,
            List<MissionBingoLine> opened_lines,
            List<IncentiveMaster> bingo_incentives,
            bool is_complete)
        {
            this.opened_panel = opened_panel;
            this.incentive = incentive;
            this.opened_lines = opened_lines;
            this.bingo_incentives = bingo_incentives;
            this.is_complete = is_complete;
        }
        /// <summary>
        /// Unlike the response classes in this document, this constructor does not pass dict on to
        /// the base constructor.
        /// </summary>
        public MissionBingoResult(IDictionary dict)
        {
            // Both single objects are optional. A null entry leaves the field null rather than
            // building an empty object, and Serialize() mirrors this by writing null back under
            // the same key.
            opened_panel = (GetItem(dict, "opened_panel") == null) ? null : new MissionBingoPanel((IDictionary)GetItem(dict, "opened_panel"));
            incentive = (GetItem(dict, "incentive") == null) ? null : new IncentiveMaster((IDictionary)GetItem(dict, "incentive"));
            // GetList takes a factory for each element, which casts the raw item to IDictionary
            // and builds the element from it.
            opened_lines = GetList(dict, "opened_lines", (o) => new MissionBingoLine((IDictionary)o));
            bingo_incentives = GetList(dict, "bingo_incentives", (o) => new IncentiveMaster((IDictionary)o));
            is_complete = ParseBool(GetItem(dict, "is_complete"));
        }

        public override string ToString()
        {
            // Concatenating a List calls List.ToString, which gives only the type name, such as
            // System.Collections.Generic.List`1[Peldaria.MissionBingoLine], and not the elements.
            // The bool prints as True or False.
            return "MissionBingoResult(" +
                "opened_panel=" + opened_panel +
                ", incentive=" + incentive +
                ", opened_lines=" + opened_lines +
                ", bingo_incentives=" + bingo_incentives +
                ", is_complete=" + is_complete +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
                { "opened_panel", (opened_panel == null) ? null : opened_panel.Serialize() },
                { "incentive", (incentive == null) ? null : incentive.Serialize() },
                { "opened_lines", SerializeList(opened_lines) },
                { "bingo_incentives", SerializeList(bingo_incentives) },
                { "is_complete", is_complete },
            };
        }

        /// <summary>
        /// The order of writes here is the stream layout. Deserialize(MemoryStream) reads it back
        /// position by position, so the two methods must change together.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms, opened_panel);
            PhotonSerializeUtil.Write(ms, incentive);
            PhotonSerializeUtil.WriteClassList(ms, opened_lines);
            PhotonSerializeUtil.WriteClassList(ms, bingo_incentives);
            PhotonSerializeUtil.Write(ms, is_complete);
        }
        /// <summary>
        /// The reads carry no keys, so their sequence must match Serialize(MemoryStream) exactly.
        /// Swapping two lines would make it decode the incentive's bytes as a panel.
        /// </summary>
        public void Deserialize(MemoryStream ms)
        {
            opened_panel = PhotonSerializeUtil.ReadClass<MissionBingoPanel>(ms);
            incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            opened_lines = PhotonSerializeUtil.ReadClassList<MissionBingoLine>(ms);
            bingo_incentives = PhotonSerializeUtil.ReadClassList<IncentiveMaster>(ms);
            is_complete = PhotonSerializeUtil.ReadBool(ms);
        }
    }
}
