/*
 * Payload for the TargetKnockBack event type that has no data beyond the inherited file path. It
 * writes an empty dictionary, and FromJson ignores its input and sets the file path to empty, so a
 * round trip keeps nothing. MotionEventInfo nests this dictionary under the key "targetknockback".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// 他モデルののけぞり反応情報を持つクラス.
    /// </summary>
    [System.Serializable]
    public class TargetKnockBack : MotionEventObject
    {
        #region コンストラクタ
        public TargetKnockBack() : base()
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
