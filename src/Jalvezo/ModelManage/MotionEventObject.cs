/*
 * Abstract base for the payload attached to a motion event. It holds only a file path, empty by
 * default, and leaves the dictionary conversion to each subclass. MotionEventInfo picks the
 * subclass from the event type and calls these two methods on it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// モーションイベント付帯情報を保持するクラス.
    /// </summary>
    [System.Serializable]
    public abstract class MotionEventObject
    {
        #region フィールド
        public string filepath;
        #endregion

        #region コンストラクタ
        public MotionEventObject()
        {
            filepath = string.Empty;
        }
        public MotionEventObject(string filepath)
        {
            this.filepath = filepath;
        }
        #endregion

        #region JSON変換API
        /// <summary>
        /// Jsonを解析するための情報をセットする.
        /// </summary>
        public abstract Dictionary<string, object> ToJson();
        /// <summary>
        /// Jsonを解析し情報をセットする.
        /// </summary>
        /// <param name="json"></param>
        public abstract void FromJson(Dictionary<string, object> json);
        #endregion
    }

}
