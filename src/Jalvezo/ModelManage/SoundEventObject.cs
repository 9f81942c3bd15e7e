/*
 * Holds the playback ID for a sound event and converts it to and from a MiniJSON dictionary with a
 * single key. Only bunkId is serialised. The inherited file path is not written or read, and both
 * constructors leave it empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// サウンドイベント情報を保持するクラス.
    /// </summary>
    [System.Serializable]
    public class SoundEventObject : MotionEventObject
    {
        #region フィールド
        /// <summary>
        /// SE/エフェクト共通の再生ID
        /// </summary>
        public int bunkId;
        #endregion
        #region コンストラクタ
        public SoundEventObject() : base()
        {
            // A new instance starts with -1 until an ID is given.
            bunkId = -1;
        }
        public SoundEventObject(int bunkId) : base()
        {
            this.bunkId = bunkId;
        }
        #endregion

        #region JSON変換API
        /// <summary>
        /// Jsonを解析するための情報をセットする.
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> ToJson()
        {
            return new Dictionary<string, object> {
                { "bunkId", bunkId },
            };
        }
        /// <summary>
        /// Jsonを解析し情報をセットする.
        /// </summary>
        /// <param name="json"></param>
        public override void FromJson(Dictionary<string, object> json)
        {
            // A missing "bunkId" key reads back as 0.
            bunkId = MiniJSON.MiniJSONUtility.GetInt(json, "bunkId", 0);
        }
        #endregion
    }

}
