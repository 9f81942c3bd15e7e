using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
    // @generated auto code
    [Serializable]
    public class LinkFacebookResponse : IDLiteBase, IPhotonSerializable
    {
        public List<Option> options;
        public IncentiveMaster incentive;
        public int purchased_stone;

        public LinkFacebookResponse()
        {
        }

        public LinkFacebookResponse(List<Option> options, IncentiveMaster incentive, int purchased_stone)
        {
            this.options = options;
            this.incentive = incentive;
            this.purchased_stone = purchased_stone;
        }

        public LinkFacebookResponse(IDictionary dict) : base(dict)
        {
            this.options = IDLiteBase.GetList(dict, "options", o => new Option((IDictionary)(o)));
            this.incentive = IDLiteBase.GetItem(dict, "incentive") == null ? null : new IncentiveMaster((IDictionary)IDLiteBase.GetItem(dict, "incentive"));
            this.purchased_stone = ParseInt(IDLiteBase.GetItem(dict, "purchased_stone"));
        }

        public override string ToString()
        {
            return "LinkFacebookResponse(options=" + options + ", incentive=" + incentive + ", purchased_stone=" + purchased_stone + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"options", IDLiteBase.SerializeList(this.options)}, {"incentive", this.incentive == null ? null : this.incentive.Serialize()}, {"purchased_stone", this.purchased_stone}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList(ms, options);
            PhotonSerializeUtil.Write(ms, incentive);
            PhotonSerializeUtil.Write(ms, purchased_stone);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.options = PhotonSerializeUtil.ReadClassList<Option>(ms);
            this.incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            this.purchased_stone = PhotonSerializeUtil.ReadInt(ms);

        }

    }

    // @generated auto code
    [Serializable]
    public class LinkGameCenterResponse : IDLiteBase, IPhotonSerializable
    {
        public List<Option> options;
        public int purchased_stone;

        public LinkGameCenterResponse()
        {
        }

        public LinkGameCenterResponse(List<Option> options, int purchased_stone)
        {
            this.options = options;
            this.purchased_stone = purchased_stone;
        }

        public LinkGameCenterResponse(IDictionary dict) : base(dict)
        {
            this.options = IDLiteBase.GetList(dict, "options", o => new Option((IDictionary)(o)));
            this.purchased_stone = ParseInt(IDLiteBase.GetItem(dict, "purchased_stone"));
        }

        public override string ToString()
        {
            return "LinkGameCenterResponse(options=" + options + ", purchased_stone=" + purchased_stone + ")";
        }

        // convert from class to IDictionary
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>{{"options", IDLiteBase.SerializeList(this.options)}, {"purchased_stone", this.purchased_stone}};
        }

        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList(ms, options);
            PhotonSerializeUtil.Write(ms, purchased_stone);

        }

        public void Deserialize(MemoryStream ms)
        {
            this.options = PhotonSerializeUtil.ReadClassList<Option>(ms);
            this.purchased_stone = PhotonSerializeUtil.ReadInt(ms);

        }

    }

}
