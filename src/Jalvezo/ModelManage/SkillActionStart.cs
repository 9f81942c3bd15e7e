/*
 * Payload for the SkillActionStart event type that has no fields beyond the inherited file path.
 * It serialises to an empty dictionary, and FromJson ignores its input and clears the file path.
 * MotionEventInfo stores this empty dictionary under the key "skillactionstart".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// スキル開始イベント情報を持つクラス.
    /// </summary>
    [System.Serializable]
    public class SkillActionStart : MotionEventObject
    {
        #region コンストラクタ
        public SkillActionStart() : base()
        {
            
        }
        #endregion

        #region JSON変換API
        /// <summary>
        /// Jsonを解析するための情報をセットする.
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> ToJson()
        {
            var info = new Dictionary<string, object>();
            return info;
        }
        /// <summary>
        /// Jsonを解析し情報をセットする.
        /// </summary>
        /// <param name="json"></param>
        public override void FromJson(Dictionary<string, object> json)
        {
            filepath = string.Empty;
        }
        #endregion
    }

}
