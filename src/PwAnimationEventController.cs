/*
 * Keeps a list of timed events for each animation state name and fires them itself. Each clip gets
 * one OnAnimationStart event at time 0. When Unity calls it, this controller starts one coroutine
 * per stored event, which waits the event's time and then calls the matching MotionPlayable
 * method. Clips that already carry the start event are tracked in a static list shared by every
 * instance, and those clips are unloaded when the last instance is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalvezo;
using Jalvezo.ModelManage;

/// <summary>
/// アニメーション時のイベント
/// </summary>
public class PwAnimationEventController : MonoBehaviour
{
	private MotionPlayable motionPlayable;

	/// <summary>
	/// The lists are stored by reference. A second SetAnimationEvent for the same state appends to
	/// the list object passed in the first call.
	/// </summary>
	private Dictionary<string, List<AnimationEvent>> eventsDic = new Dictionary<string, List<AnimationEvent>>();

	// シーンでどれか一つしか使うキャッシュとして覚えておくため
	static List<AnimationClip> eventCacheList = new List<AnimationClip>();
	/// <summary>
	/// Counts live controllers so that only the last one destroyed releases the shared clip cache.
	/// </summary>
	static int instanceCount = 0;

	public bool IsEnableEvents { get; set; }

	public static void Release()
	{
		if (eventCacheList.Count > 0) {
			for (int i = 0, n = eventCacheList.Count; i < n; i++) {
                Resources.UnloadAsset(eventCacheList[i]);
			}
			eventCacheList.Clear ();
		}
	}

	public void SetAnimationEvent(string stateName, MotionPlayable playable, AnimationClip clip, List<AnimationEvent> events) {
        // This is overwritten on every call, so all events go to the most recent playable.
        motionPlayable = playable;

		if (!this.eventsDic.ContainsKey (stateName)) {
			this.eventsDic.Add (stateName, events);
		} else {
			List<AnimationEvent> currentList = this.eventsDic [stateName];
			currentList.AddRange (events);
			this.eventsDic [stateName] = currentList;
            
		}
		// アニメーションクリップに開始イベントの追加処理
		if (eventCacheList.IndexOf (clip) == -1) {
			eventCacheList.Add (clip);
			AnimationEvent evt = new AnimationEvent ();
			evt.stringParameter = stateName;
			evt.time = 0f;
			evt.functionName = "OnAnimationStart";
			clip.AddEvent (evt);
		}
        
	}
	// アニメーション開始時に、指定した時間で登録イベントを起動させる
	void OnAnimationStart(string key) {
        // When events are disabled, only the "run" state still fires its events.
        if (!IsEnableEvents && key != "run") {
            return;
        }
        if (eventsDic.ContainsKey (key)) {
			List<AnimationEvent> eventList = eventsDic [key];
			foreach (AnimationEvent evt in eventList) {
                StartCoroutine(this.NotificationEvent(evt));
			}
		}
	}

	IEnumerator NotificationEvent(AnimationEvent animationEvent) {
		
		// The event's time acts as a delay in seconds from the start of the state, not as a
		// position in the clip.
		yield return new WaitForSeconds (animationEvent.time);

		// Function names not listed here are ignored.
		switch (animationEvent.functionName) {
		case "OnSound":
			motionPlayable.OnSound (animationEvent);
			break;
		case "OnEffect":
			motionPlayable.OnEffect (animationEvent);
			break;
		case "OnHit":
			motionPlayable.OnHit (animationEvent);
			break;
		case "OnAction":
			motionPlayable.OnAction (animationEvent);
			break;
		case "OnShake":
			motionPlayable.OnShake (animationEvent);
			break;
		case "OnSkillActionStart":
			motionPlayable.OnSkillActionStart (animationEvent);
			break;
		case "OnSkillHit":
			motionPlayable.OnSkillHit (animationEvent);
			break;						
		case "OnSkillActionFinish":
			motionPlayable.OnSkillActionFinish (animationEvent);
			break;
		case "OnTargetKnockBack":
			motionPlayable.OnTargetKnockBack (animationEvent);
			break;
		case "OnArrivalEnd":
			motionPlayable.OnArrivalEnd ();
			break;
		}

	}

    private void Awake() {
        instanceCount++;
    }

    void OnDestroy()
	{
		instanceCount--;
		if (instanceCount == 0)
		{
			Release ();
		}
	}
}
