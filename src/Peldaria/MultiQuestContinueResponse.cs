/*
 * A response with no fields of its own. It passes the dictionary to the base constructor,
 * serializes to an empty dictionary, and writes nothing to or reads nothing from a stream.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MultiQuestContinueResponse : IDLiteBase, IPhotonSerializable
    {

        public MultiQuestContinueResponse() { }
        public MultiQuestContinueResponse(IDictionary dict) : base(dict)
        {
        }

        public override string ToString()
        {
            return "MultiQuestContinueResponse(" +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
            };
        }

        /// <summary>
        /// This writes no bytes, so Deserialize(MemoryStream) must also read none to keep any
        /// enclosing stream aligned.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
        }
        public void Deserialize(MemoryStream ms)
        {
        }
    }
}
