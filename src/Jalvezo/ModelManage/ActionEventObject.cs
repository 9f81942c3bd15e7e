using UnityEngine;
using System;
using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// アクションイベント情報を保持するクラス.
    /// </summary>
    [System.Serializable]
    public class ActionEventObject : MotionEventObject
    {
        #region コンストラクタ
        public ActionEventObject() : base()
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
            // The payload carries "filepath", which FromJson reads back.
            return new Dictionary<string, object> {
                { "filepath", filepath },
            };
        }
        /// <summary>
        /// Jsonを解析し情報をセットする.
        /// </summary>
        /// <param name="json"></param>
        public override void FromJson(Dictionary<string, object> json)
        {
            filepath = MiniJSON.MiniJSONUtility.GetString(json, "filepath", string.Empty);
        }
        #endregion
    }

}
