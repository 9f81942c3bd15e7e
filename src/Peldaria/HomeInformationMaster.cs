/*
 * Holds two strings, target and image, and converts them between a dictionary, a MemoryStream and
 * a debug string.
 */
using System;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Home information masterモデル（ホーム画面ページ遷移マスター）
    /// </summary>
    [System.Serializable]
    public class HomeInformationMaster : IDLiteBase, IPhotonSerializable
    {
        public string target;
        public string image;

        public HomeInformationMaster()
        {

        }

        public HomeInformationMaster(string target, string image)
        {
            this.target = target;
            this.image = image;
        }

        /// <summary>
        /// Unlike the response classes, this constructor does not pass dict to the base
        /// constructor. It reads only "target" and "image", both with ParseString.
        /// </summary>
        public HomeInformationMaster(System.Collections.IDictionary dict)
        {
            this.target = ParseString(IDLiteBase.GetItem(dict, "target"));
            this.image = ParseString(IDLiteBase.GetItem(dict, "image"));
        }

        public override string ToString()
        {
            return "HomeInformationMaster(" +
                "target=" + target +
                ", image=" + image +
                ")";
        }

        /// <summary>
        /// Writes the two strings under the same keys the dictionary constructor reads.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            { "target", this.target },
            { "image", this.image },
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
            // target is written before image, and Deserialize reads them in that order. Both are
            // strings, so swapping one side would exchange the values without any error.
            PhotonSerializeUtil.Write(ms, this.target);
            PhotonSerializeUtil.Write(ms, this.image);
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
            this.target = PhotonSerializeUtil.ReadString(ms);
            this.image = PhotonSerializeUtil.ReadString(ms);
        }

    }
}
