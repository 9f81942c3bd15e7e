/*
 * Holds the data for a hit event, which is a file path plus a position and rotation, and converts
 * it to and from the MiniJSON dictionary form. It has the same layout as the effect event without
 * the node name. MotionEventInfo uses this class for both the Hit and SkillHit types, so its
 * dictionary is stored under "hit" or "skillhit" depending on the type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// ヒットイベント情報を保持するクラス.
    /// </summary>
    public class HitEventObject : MotionEventObject
    {
        #region フィールド
        public Vector3 position;

        public Quaternion rotation;
        #endregion

        #region コンストラクタ
        public HitEventObject() : base()
        {
            position = Vector3.zero;
            rotation = Quaternion.identity;
        }
        public HitEventObject(string filepath, Vector3 position, Quaternion rotation) : base(filepath)
        {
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

            var pos = new List<object>();
            pos.Add(position.x);
            pos.Add(position.y);
            pos.Add(position.z);
            effect.Add("position", pos);

            var rot = new List<object>();
            // Rotation uses four components in x, y, z, w order, so the identity rotation is
            // stored as [0, 0, 0, 1].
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
            // FromJson reads back the three keys that ToJson writes, and a missing filepath
            // becomes an empty string.
            filepath = MiniJSON.MiniJSONUtility.GetString(json, "filepath", string.Empty);
            position = MiniJSON.MiniJSONUtility.GetVector3(json, "position");
            rotation = MiniJSON.MiniJSONUtility.GetQuaternion(json, "rotation");
        }
        #endregion
    }

}
