/*
 * Static helpers that connect model data to Unity animation. AttachMotionEvent turns each state's
 * MotionEventInfo entries into AnimationEvents and builds an AnimatorOverrideController that swaps
 * in each state's clip. It then installs that controller on the target's Animator. Each event
 * points at a child GameObject that holds its MotionEventInfo, and the Get methods follow that
 * reference back from a fired event to its typed payload. The remaining methods convert the event,
 * model and shadow enums to and from strings, and load the shadow prefab for a shadow type.
 */
using UnityEngine;
using System.Collections.Generic;

using Jalvezo.ModelManage;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// モデルの管理に関するユーティリティクラス.
    /// </summary>
    public static class ModelManageUtility
    {
        /// <summary>
        /// オブジェクトにモデルアニメーションのイベントを登録する.
        /// </summary>
        public static void AttachMotionEvent(PwAnimationEventController pwAnimatonController, GameObject target, ModelInfo info)
        {
            // Both overloads check the target and its Animator before touching any state, so a
            // failure here leaves the target unchanged.
            if (target == null) {
                throw new System.Exception("AttachMotionEvent : 対象のGameObjectがありません");
            }

            var animator = target.GetComponent<Animator>();
            if (animator == null) {
                throw new System.Exception("AttachMotionEvent : 対象のGameObjectにAnimatorが紐づいていません");
            }

            // Events are grouped by state name first, and if two states share a name, the later
            // state's list replaces the earlier one in this dictionary.
            var motionEvents = new Dictionary<string, List<AnimationEvent>>();
            foreach (var state in info.stateInfos) {
                var actionEvents = new List<AnimationEvent>();
                foreach (var eventInfo in state.eventInfos) {
                    // ステート上のアクションイベントを登録
                    var animEvent = CreateAnimationEventFromMotionEventArgs(target, eventInfo);
                    // Every event gets its holder child GameObject created on the target at this
                    // point, even when its state has no clip.
                    actionEvents.Add(animEvent);
                }
                motionEvents[state.stateName] = actionEvents;
            }

            // 全ステートに対しモーションアクションを設置
            var controller = new AnimatorOverrideController();
            // The base controller is loaded from Resources by path, and the override controller
            // then replaces clips in it by name.
            controller.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(info.animatorControllerPath);
            foreach (var state in info.stateInfos) {
                // A state with an empty clipPath keeps the base controller's clip and has no
                // events attached, even though its event objects were already created above.
                if (!string.IsNullOrEmpty(state.clipPath)) {
                    var clip = Resources.Load<AnimationClip>(state.clipPath);
                    var playable = target.GetComponent<MotionPlayable>();
                    pwAnimatonController.SetAnimationEvent(state.stateName, playable, clip, motionEvents[state.stateName]);
                    // The AnimatorOverrideController indexer takes the name of a clip in the base
                    // controller, so stateName must match the clip to replace. For example, a
                    // state named "Attack" replaces the base clip called "Attack".
                    controller[state.stateName] = clip;
                }
            }
            // The Animator only sees the new clips once the override controller is assigned here,
            // after every state has been processed.
            animator.runtimeAnimatorController = controller;
        }

        /// <summary>
        /// オブジェクトにモデルアニメーションのイベントを登録する.
        /// </summary>
        public static void AttachMotionEvent(PwAnimationEventController pwAnimatonController, GameObject target, ModelInfo info, RuntimeAnimatorController controller, Dictionary<string, AnimationClip> animationClips)
        {
            // This follows the same flow as the overload above, except that the base controller
            // and the clips come from the caller instead of Resources.
            if (target == null) {
                throw new System.Exception("AttachMotionEvent : 対象のGameObjectがありません");
            }

            var animator = target.GetComponent<Animator>();
            if (animator == null) {
                throw new System.Exception("AttachMotionEvent : 対象のGameObjectにAnimatorが紐づいていません");
            }

            var motionEvents = new Dictionary<string, List<AnimationEvent>>();
            foreach (var state in info.stateInfos) {
                var actionEvents = new List<AnimationEvent>();
                foreach (var eventInfo in state.eventInfos) {
                    // ステート上のアクションイベントを登録
                    var animEvent = CreateAnimationEventFromMotionEventArgs(target, eventInfo);
                    actionEvents.Add(animEvent);
                }
                motionEvents[state.stateName] = actionEvents;
            }

            // 全ステートに対しモーションアクションを設置
            var overrideController = new AnimatorOverrideController();
            overrideController.runtimeAnimatorController = controller;
            foreach (var state in info.stateInfos) {
                if (!string.IsNullOrEmpty(state.clipPath)) {
                    // Here clipPath only decides whether the state gets a clip. The clip itself
                    // comes from animationClips keyed by state name, and a missing key throws
                    // KeyNotFoundException.
                    var clip = animationClips[state.stateName];
                    var playable = target.GetComponent<MotionPlayable>();
                    pwAnimatonController.SetAnimationEvent(state.stateName, playable, clip, motionEvents[state.stateName]);
                    overrideController[state.stateName] = clip;
                }
            }
            animator.runtimeAnimatorController = overrideController;
        }
        /// <summary>
        /// モーションの終了時に呼び出されるイベントを設置する.
        /// </summary>
        public static void AttackEventToMotionEnd(PwAnimationEventController pwAnimatonController, GameObject target, string state, string function)
        {
            var animator                = target.GetComponent<Animator>();
            // The Animator must already hold an AnimatorOverrideController, such as the one
            // AttachMotionEvent installs. Any other controller type makes this cast null, and the
            // next line then throws.
            var animatorController      = (animator.runtimeAnimatorController as AnimatorOverrideController);
            var clip                    = animatorController[state];
            var playable                = target.GetComponent<MotionPlayable>();
            Debug.LogWarning("[OnArrivalEnd] MDEOL:"+target + " time:"+clip .length);
            var animEvent               = new AnimationEvent();
            // Setting the time to clip.length fires the event at the end of the clip, so a
            // 1.5-second clip gets an event at time 1.5.
            animEvent.time              = clip.length;
            animEvent.functionName      = function;
            // Only this single event is passed for the state, unlike AttachMotionEvent, which
            // passes the whole list built from the MotionEventInfo entries.
            pwAnimatonController.SetAnimationEvent(state, playable, clip, new List<AnimationEvent>() { animEvent });
        }

        /// <summary>
        /// モーションイベント情報からアニメーションイベントを生成する.
        /// </summary>
        public static AnimationEvent CreateAnimationEventFromMotionEventArgs(GameObject target, MotionEventInfo eventInfo)
        {
            var animEvent = new AnimationEvent();
            animEvent.time = eventInfo.time;
            animEvent.functionName = eventInfo.functionName;

            // A new child GameObject is created for each event and named after its function, for
            // example "MotionEvent (OnHit)". It carries the MotionEventInfo in a
            // MotionEventInfoContainer, and repeated calls add further children.
            var go = new GameObject("MotionEvent ("+eventInfo.functionName+")");
            var container = go.AddComponent<MotionEventInfoContainer>();
            container.eventInfo = eventInfo;

            go.transform.parent = target.transform;
            // The AnimationEvent keeps only a reference to the holder object, and
            // GetMotionEventInfo follows that reference back to the MotionEventInfo when the event
            // fires.
            animEvent.objectReferenceParameter = go;
            return animEvent;
        }

        /// <summary>
        /// Returns the effect payload of a fired event. It throws if the event carries no
        /// MotionEventInfo, if the type is not Effect, or if the payload is not an
        /// EffectEventObject.
        /// </summary>
        public static EffectEventObject GetEffect(AnimationEvent args)
        {
            MotionEventInfo eventInfo = null;
            try {
                eventInfo = GetMotionEventInfo(args);
            }
            catch (System.Exception e) {
                throw e;
            }

            if (eventInfo.type != MotionEventType.Effect || !(eventInfo.eventObject is EffectEventObject)) {
                throw new System.Exception("エフェクト再生のイベントではない可能性があります");
            }

            return eventInfo.eventObject as EffectEventObject;
        }

        /// <summary>
        /// Uses the same checks as GetEffect, for the Sound type and the SoundEventObject payload.
        /// </summary>
        public static SoundEventObject GetSound(AnimationEvent args)
        {
            MotionEventInfo eventInfo = null;
            try {
                eventInfo = GetMotionEventInfo(args);
            }
            catch (System.Exception e) {
                throw e;
            }

            if (eventInfo.type != MotionEventType.Sound || !(eventInfo.eventObject is SoundEventObject)) {
                throw new System.Exception("効果音再生のイベントではない可能性があります");
            }

            return eventInfo.eventObject as SoundEventObject;
        }

        /// <summary>
        /// Accepts both Hit and SkillHit, which matches the HitEventObject payload that FromJson
        /// creates for each of them.
        /// </summary>
        public static HitEventObject GetHit(AnimationEvent args)
        {
            MotionEventInfo eventInfo = null;
            try {
                eventInfo = GetMotionEventInfo(args);
            }
            catch (System.Exception e) {
                throw e;
            }

            if (eventInfo.type != MotionEventType.Hit&& eventInfo.type != MotionEventType.SkillHit) {
                throw new System.Exception("HITイベントではない可能性があります");
            }

            // Only the type is checked here, so if the payload is not a HitEventObject, the
            // as-cast returns null instead of throwing.
            return eventInfo.eventObject as HitEventObject;
        }

        /// <summary>
        /// Uses the same checks as GetEffect, for the Shake type and the ShakeEventObject payload.
        /// </summary>
        public static ShakeEventObject GetShake(AnimationEvent args)
        {
            MotionEventInfo eventInfo = null;
            try {
                eventInfo = GetMotionEventInfo(args);
            }
            catch (System.Exception e) {
                throw e;
            }

            if (eventInfo.type != MotionEventType.Shake || !(eventInfo.eventObject is ShakeEventObject)) {
                throw new System.Exception("画面揺れイベントではない可能性があります");
            }

            return eventInfo.eventObject as ShakeEventObject;
        }

        /// <summary>
        /// Recovers the MotionEventInfo that CreateAnimationEventFromMotionEventArgs attached. It
        /// throws at the first missing link: no GameObject reference, no container component, or a
        /// container with no info.
        /// </summary>
        public static MotionEventInfo GetMotionEventInfo(AnimationEvent args)
        {
            var gameObject = args.objectReferenceParameter as GameObject;
            if (gameObject == null) {
                throw new System.Exception("AnimationEventにGameObjectが紐づいていません");
            }
            var container = gameObject.GetComponent<MotionEventInfoContainer>();
            if (container == null) {
                throw new System.Exception("AnimationEventにモデル情報が設定されていません");
            }

            var motionEventInfo = container.eventInfo;
            if (motionEventInfo == null) {
                throw new System.Exception("AnimationEventにモデル情報が設定されていません");
            }

            return motionEventInfo;
        }

        /// <summary>
        /// 列挙子のモーションイベントを文字列化する.
        /// </summary>
        public static string MotionEventTypeToString(MotionEventType type)
        {
            // Values not listed fall back to "Action", so Action itself is produced by the default
            // branch. StringToMotionEventType turns each returned name back into its value.
            switch (type) {
                case MotionEventType.Effect:
                    return "Effect";
                case MotionEventType.Sound:
                    return "Sound";
                case MotionEventType.Hit:
                    return "Hit";
                case MotionEventType.Shake:
                    return "Shake";
                case MotionEventType.SkillActionStart:
                    return "SkillActionStart";
                case MotionEventType.SkillHit:
                    return "SkillHit";
                case MotionEventType.SkillActionFinish:
                    return "SkillActionFinish";
                case MotionEventType.TargetKnockBack:
                    return "TargetKnockBack";
                default:
                    return "Action";
            }
        }

        /// <summary>
        /// 文字列のモーションイベントを列挙子化する.
        /// </summary>
        public static MotionEventType StringToMotionEventType(string type)
        {
            // Matching is exact and case-sensitive, so "hit" does not match "Hit" and yields
            // Action. A null string throws, because Equals is called on it.
            if (type.Equals("Effect")) {
                return MotionEventType.Effect;
            }
            else if (type.Equals("Sound")) {
                return MotionEventType.Sound;
            }
            else if (type.Equals("Hit")) {
                return MotionEventType.Hit;
            }
            else if (type.Equals("Shake")) {
                return MotionEventType.Shake;
            }
            else if (type.Equals("SkillActionStart")) {
                return MotionEventType.SkillActionStart;
            }
            else if (type.Equals("SkillHit")) {
                return MotionEventType.SkillHit;
            }
            else if (type.Equals("SkillActionFinish")) {
                return MotionEventType.SkillActionFinish;
            }
            else if (type.Equals("TargetKnockBack")) {
                return MotionEventType.TargetKnockBack;
            }
            return MotionEventType.Action;
        }

        /// <summary>
        /// 列挙子のモデルの種類を文字列化する.
        /// </summary>
        public static string ModelTypeToString(ModelType type)
        {
            // Only Job has its own name, and every other value is written as "Simple".
            switch(type) {
                case ModelType.Job:
                    return "Job";
                default :
                    return "Simple";
            }
        }
        /// <summary>
        /// 文字列のモデルの種類を列挙子化する.
        /// </summary>
        public static ModelType StringToModelType(string type)
        {
            // Matching is case-sensitive as in the other parsers, so any string other than "Job"
            // gives Simple, and null throws.
            if (type.Equals("Job")) {
                return ModelType.Job;
            }
            return ModelType.Simple;
        }

        /// <summary>
        /// 列挙子の影の種類を文字列化する.
        /// </summary>
        public static string ShadowTypeToString(ShadowType shadowType)
        {
            // None and any unlisted value map to "None", which is also the fallback
            // StringToShadowType uses for unknown strings.
            switch(shadowType) {
                case ShadowType.Large:
                    return "Large";
                case ShadowType.Middle:
                    return "Middle";
                case ShadowType.Small:
                    return "Small";
                default :
                    return "None";
            }
        }
        /// <summary>
        /// 文字列の影の種類を列挙子化する.
        /// </summary>
        public static ShadowType StringToShadowType(string shadowType)
        {
            if (shadowType.Equals("Large")) {
                return ShadowType.Large;
            }
            else if (shadowType.Equals("Middle")) {
                return ShadowType.Middle;
            }
            else if (shadowType.Equals("Small")) {
                return ShadowType.Small;
            }
            return ShadowType.None;
        }
        /// <summary>
        /// Builds a Resources path under a shared folder for the three sized shadows. None and any
        /// other value return null without loading anything.
        /// </summary>
        public static GameObject LoadShadowObject(ShadowType type) {

            string callStr = "Default/Effects/Prefabs/Quest/Other/";

            switch(type) {
                case ShadowType.Small:
                        callStr += "1100201010/1100201010";
                        break;
                case ShadowType.Middle:
                        callStr += "1100201020/1100201020";
                        break;
                case ShadowType.Large:
                        callStr += "1100201030/1100201030";
                        break;
                default:
                        return null;
            }

            // Resources.Load returns null when nothing exists at the path, and the as-cast returns
            // null when the asset is not a GameObject, so callers must handle null.
            return Resources.Load(callStr) as GameObject;
        }
    }
}
