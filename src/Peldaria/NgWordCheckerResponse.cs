/*
 * A response with no fields of its own. It forwards the dictionary to the base constructor,
 * serializes to an empty dictionary, and writes no stream bytes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class NgWordCheckerResponse : IDLiteBase, IPhotonSerializable
    {

        public NgWordCheckerResponse() { }
        public NgWordCheckerResponse(IDictionary dict) : base(dict)
        {
        }

        public override string ToString()
        {
            return "NgWordCheckerResponse(" +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
            };
        }

        /// <summary>
        /// This is empty, as is Deserialize(MemoryStream). Keeping the pair empty together
        /// preserves stream alignment for any enclosing reader.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
        }
        public void Deserialize(MemoryStream ms)
        {
        }
    }
}
