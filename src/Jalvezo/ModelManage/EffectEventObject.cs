/*
 * Holds the data for an effect event, which is a file path, a node name, a position and a
 * rotation, and converts it to and from the dictionary form used by MiniJSON. ToJson writes the
 * keys that FromJson reads back. The vectors are stored as plain number lists rather than nested
 * objects. MotionEventInfo creates this class for the Effect type and nests its dictionary under
 * the key "effect".
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// エフェクトイベント情報を保持するクラス.
    /// </summary>
    public class EffectEventObject : MotionEventObject
    {
        #region フィールド
        public string nodeName;

        public Vector3 position;

        public Quaternion rotation;
        #endregion

        #region コンストラクタ
        public EffectEventObject() : base()
        {
            nodeName = string.Empty;
            position = Vector3.zero;
            rotation = Quaternion.identity;
        }
        public EffectEventObject(string filepath, string nodeName, Vector3 position, Quaternion rotation) : base(filepath)
        {
            this.nodeName = nodeName;
            this.position = position;
            this.rotation = rotation;
        }
        #endregion

        #region JSON変換API
        /// <summary>
        /// Jsonを解析するための情報をセットする.
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> ToJson()
        {
            var effect = new Dictionary<string, object>();
            effect.Add("filepath", filepath);
            effect.Add("nodeName", nodeName);

            // Position is written as a three-element list in x, y, z order, so (1, 2, 3) becomes
            // [1, 2, 3].
            var pos = new List<object>();
            pos.Add(position.x);
            pos.Add(position.y);
            pos.Add(position.z);
            effect.Add("position", pos);

            // Rotation is stored as the four raw quaternion components in x, y, z, w order, not as
            // Euler angles, so the identity rotation becomes [0, 0, 0, 1].
            var rot = new List<object>();
            rot.Add(rotation.x);
            rot.Add(rotation.y);
            rot.Add(rotation.z);
            rot.Add(rotation.w);
            effect.Add("rotation", rot);

            return effect;
        }
        /// <summary>
        /// Jsonを解析し情報をセットする.
        /// </summary>
        /// <param name="json"></param>
        public override void FromJson(Dictionary<string, object> json)
        {
            // A missing filepath or nodeName key reads back as an empty string.
            filepath = MiniJSON.MiniJSONUtility.GetString(json, "filepath", string.Empty);
            nodeName = MiniJSON.MiniJSONUtility.GetString(json, "nodeName", string.Empty);
            position = MiniJSON.MiniJSONUtility.GetVector3(json, "position");
            rotation = MiniJSON.MiniJSONUtility.GetQuaternion(json, "rotation");
        }
        #endregion
    }

}
