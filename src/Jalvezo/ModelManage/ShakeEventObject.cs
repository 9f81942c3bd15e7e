/*
 * Holds the data for a screen-shake event, which is a file path and a clip name, and converts both
 * to and from a flat MiniJSON dictionary. MotionEventInfo uses this class for the Shake type and
 * stores its dictionary under the key "shake".
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// 画面揺れイベント情報を保持するクラス.
    /// </summary>
    public class ShakeEventObject : MotionEventObject
    {
        #region フィールド
        public string clipName;
        #endregion

        #region コンストラクタ
        public ShakeEventObject() : base()
        {
            clipName = string.Empty;
        }
        public ShakeEventObject(string filepath, string clipName) : base(filepath)
        {
            this.clipName = clipName;
        }
        #endregion

        #region JSON変換API
        /// <summary>
        /// Jsonを解析するための情報をセットする.
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> ToJson()
        {
            // Both fields are written under the keys that FromJson reads, so a round trip keeps
            // them, and a missing key reads back as an empty string.
            return new Dictionary<string, object> {
                { "filepath", filepath },
                { "clipName", clipName },
            };
        }
        /// <summary>
        /// Jsonを解析し情報をセットする.
        /// </summary>
        /// <param name="json"></param>
        public override void FromJson(Dictionary<string, object> json)
        {
            filepath = MiniJSON.MiniJSONUtility.GetString(json, "filepath", string.Empty);
            clipName = MiniJSON.MiniJSONUtility.GetString(json, "clipName", string.Empty);
        }
        #endregion
    }

}
