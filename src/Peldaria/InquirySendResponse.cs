/*
 * Has no fields of its own. With a dictionary, it only passes it to the base constructor; its own
 * dictionary form is empty, and its stream methods write and read nothing, so every form of this
 * type carries no data beyond what the base class handles.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    /// <summary>
    /// Inquiry sendレスポンス
    /// </summary>
    [System.Serializable]
    public class InquirySendResponse : IDLiteBase, IPhotonSerializable
    {

        public InquirySendResponse()
        {

        }

        /// <summary>
        /// No keys are read here; any parsing of dict is left to the base constructor.
        /// </summary>
        public InquirySendResponse(System.Collections.IDictionary dict) : base(dict)
        {
        }

        public override string ToString()
        {
            return "InquirySendResponse(" +
                ")";
        }

        public override System.Collections.Generic.Dictionary<string, object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
            };
        }

        /// <summary>
        /// リクエスト専用シリアライズ
        /// </summary>
        public void Serialize(System.IO.MemoryStream ms)
        {
        }

        /// <summary>
        /// レスポンス専用デシリアライズ
        /// </summary>
        public void Deserialize(System.IO.MemoryStream ms)
        {
        }

    }
}
