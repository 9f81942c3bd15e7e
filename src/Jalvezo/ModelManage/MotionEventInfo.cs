/*
 * Describes one event placed on an animation state: its type, its time in the clip, the function
 * name the event calls, a type-specific payload and a free-form extra string. ToJson and FromJson
 * convert it to and from a MiniJSON dictionary in which the payload is nested under the lowercased
 * type name. FromJson picks the payload class from the type before passing it the nested
 * dictionary. Validate checks the payload class, the time and the function name, and
 * ModelManageUtility turns these objects into Unity AnimationEvents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// モーションイベントの情報を保持するクラス.
    /// </summary>
    public class MotionEventInfo
    {
        #region フィールド
        // イベントの種類
        public MotionEventType type;

        // イベントの発生タイミング
        public float time;

        // 関数名
        public string functionName;

        // 付帯情報
        public MotionEventObject eventObject;
        /// <summary>
        /// The extra string is passed through to and from JSON unchanged. The default constructor
        /// leaves it null, while FromJson sets an empty string when the key is missing.
        /// </summary>
        public string extra;
        #endregion

        #region コンストラクタ
        public MotionEventInfo()
        {
            type = MotionEventType.Action;
            time = 0f;
            functionName = string.Empty;
            // A default instance fails Validate until functionName is set, because the Action type
            // and ActionEventObject payload pass but the empty name does not.
            eventObject = new ActionEventObject();
        }
        public MotionEventInfo(MotionEventType type, float time, string functionName, MotionEventObject eventObject, string extra)
        {
            this.type = type;
            this.time = time;
            this.functionName = functionName;
            this.eventObject = eventObject;
            this.extra = extra;
        }
        #endregion

        #region JSON変換API
        /// <summary>
        /// Jsonを解析するための情報をセットする.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> ToJson()
        {
            var info = new Dictionary<string, object>();

            var eventType = ModelManageUtility.MotionEventTypeToString(type);
            info.Add("eventType", eventType);
            info.Add("time", time);
            // ToJson writes the default name back into the field, so the object keeps it after the
            // call. For example, a SkillHit event with no name gets "OnSkillHit".
            if (string.IsNullOrEmpty(functionName)) {
                // 関数名が登録されていなければデフォルト値を設定
                functionName = "On" + eventType;
            }
            info.Add("functionName", functionName);
            info.Add("extra", extra);
            // The payload key is the lowercased type string, so "Effect" gives "effect" and
            // "SkillActionStart" gives "skillactionstart".
            info.Add(eventType.ToLower(), eventObject.ToJson());

            return info;
        }
        /// <summary>
        /// Jsonを解析し情報をセットする.
        /// </summary>
        /// <param name="json"></param>
        public void FromJson(Dictionary<string, object> json)
        {
            var eventType = MiniJSON.MiniJSONUtility.GetString(json, "eventType", string.Empty);
            type = ModelManageUtility.StringToMotionEventType(eventType);
            time = MiniJSON.MiniJSONUtility.GetFloat(json, "time", 0f);
            functionName = MiniJSON.MiniJSONUtility.GetString(json, "functionName", string.Empty);
            extra = MiniJSON.MiniJSONUtility.GetString(json, "extra", string.Empty);

            // Any existing payload is replaced with a new object of the class that matches the
            // type, so FromJson never reuses the previous payload.
            switch(type) {
                case MotionEventType.Action:
                    eventObject = new ActionEventObject();
                    break;
                case MotionEventType.Effect:
                    eventObject = new EffectEventObject();
                    break;
                case MotionEventType.Sound:
                    eventObject = new SoundEventObject();
                    break;
                case MotionEventType.Hit:
                    eventObject = new HitEventObject();
                    break;
                case MotionEventType.Shake:
                    eventObject = new ShakeEventObject();
                    break;
                case MotionEventType.SkillActionStart:
                    eventObject = new SkillActionStart();
                    break;
                // SkillHit shares the HitEventObject payload with Hit, and only the key it is
                // stored under differs.
                case MotionEventType.SkillHit:
                    eventObject = new HitEventObject();
                    break;
                case MotionEventType.SkillActionFinish:
                    eventObject = new SkillActionFinish();
                    break;
                case MotionEventType.TargetKnockBack:
                    eventObject = new TargetKnockBack();
                    break;
            }
            eventObject.FromJson(MiniJSON.MiniJSONUtility.GetDictionary(json, eventType.ToLower()));
        }
        #endregion

        #region Public API
        /// <summary>
        /// モーションイベントの情報が正しく格納されているかを検証する.
        /// </summary>
        public static void Validate(MotionEventInfo info)
        {
            // The checks run in a fixed order and the first failure throws. A null payload is
            // reported before a type mismatch, and a type mismatch before a bad time or function
            // name.
            if (info == null) {
                throw new System.Exception("データがありません");
            }

            // イベント情報が少なくとも何かしらか設定されてないといけない
            if (info.eventObject == null) {
                throw new System.Exception("イベントの情報が正しく設定されていません");
            }

            var errorStr = string.Empty;
            // Each type must be paired with the payload class that FromJson creates for it.
            switch(info.type) {
                case MotionEventType.Action:
                    if (!(info.eventObject is ActionEventObject)) {
                        errorStr = "任意のアクション";
                    }
                    break;
                case MotionEventType.Effect:
                    if (!(info.eventObject is EffectEventObject)) {
                        errorStr = "エフェクト";
                    }
                    break;
                case MotionEventType.Sound:
                    if (!(info.eventObject is SoundEventObject)) {
                        errorStr = "サウンド";
                    }
                   break;
                case MotionEventType.Hit:
                    if (!(info.eventObject is HitEventObject)) {
                        errorStr = "ヒット";
                    }
                    break;
                case MotionEventType.Shake:
                    if (!(info.eventObject is ShakeEventObject)) {
                        errorStr = "画面揺れ";
                    }
                    break;
                case MotionEventType.SkillActionStart:
                    if (!(info.eventObject is SkillActionStart)) {
                        errorStr = "スキルの開始";
                    }
                    break;
                case MotionEventType.SkillHit:
                    if (!(info.eventObject is HitEventObject)) {
                        errorStr = "スキルのヒット";
                    }
                    break;
                case MotionEventType.SkillActionFinish:
                    if (!(info.eventObject is SkillActionFinish)) {
                        errorStr = "スキルの終了";
                    }
                    break;
                case MotionEventType.TargetKnockBack:
                    if (!(info.eventObject is TargetKnockBack)) {
                        errorStr = "攻撃対象ののけぞり";
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(errorStr)) {
                throw new System.Exception(errorStr + "の情報が正しく設定されていません");
            }

            // 発生タイミングが正しく設定されていないといけない
            if (info.time < 0f) {
                // Zero is allowed, so an event at the very start of the clip passes.
                throw new System.Exception("発生時間が正しくありません");
            }

            // イベントが発生したとき呼び出される関数名が正しく設定されていないといけない
            if (string.IsNullOrEmpty(info.functionName)) {
                // Validate does not apply the "On" default that ToJson fills in, so an info with
                // an empty name fails here unless ToJson has already run on it.
                throw new System.Exception("イベント発生時にコールされる関数名が設定されていません");
            }
        }
        #endregion
    }

}
