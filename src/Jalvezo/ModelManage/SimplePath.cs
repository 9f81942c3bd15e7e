/*
 * Converts a model path's body object and body texture to and from a string-keyed dictionary,
 * where FromJson reads back the two keys that ToJson writes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalvezo.ModelManage
{
    public class SimplePath : ModelPath
    {
        public SimplePath() : base() { }
        public SimplePath(string bodyObject, string bodyTexture) : base(bodyObject, bodyTexture) { }

        /// <summary>
        /// Each call builds a new dictionary.
        /// </summary>
        public override Dictionary<string, object> ToJson()
        {
            Dictionary<string, object> json = new Dictionary<string, object>();

            json["bodyObject"] = this.bodyObject;
            json["bodyTexture"] = this.bodyTexture;

            return json;
        }

        public override void FromJson(Dictionary<string, object> json)
        {
            // These key names must match the ones ToJson writes, or both fields round-trip wrong.
            this.bodyObject = MiniJSON.MiniJSONUtility.GetString(json, "bodyObject", string.Empty);
            this.bodyTexture = MiniJSON.MiniJSONUtility.GetString(json, "bodyTexture", string.Empty);
        }
    }
}
