/*
 * A response with no fields of its own. It passes the dictionary to the base constructor, produces
 * an empty dictionary, and neither writes nor reads stream bytes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
    [Serializable]
    public class MultiQuestUserInitResponse : IDLiteBase, IPhotonSerializable
    {

        public MultiQuestUserInitResponse() { }
        public MultiQuestUserInitResponse(IDictionary dict) : base(dict)
        {
        }

        public override string ToString()
        {
            return "MultiQuestUserInitResponse(" +
                ")";
        }

        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>()
            {
            };
        }

        /// <summary>
        /// This writes nothing, so the paired Deserialize(MemoryStream) must read nothing to keep
        /// an enclosing stream aligned.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
        }
        public void Deserialize(MemoryStream ms)
        {
        }
    }
}
