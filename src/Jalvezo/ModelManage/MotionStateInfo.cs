/*
 * Holds one animation state's call name, clip file name, clip location and its timed motion
 * events, and converts it to and from the string-keyed dictionaries that MiniJSON reads and
 * writes. ToJson nests each event's own ToJson output under "eventInfo", and FromJson reads the
 * same keys back and rebuilds the event list. Validate is a separate static check that an instance
 * has every name and path filled in before use.
 */
using System;
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;
using MiniJSON;

namespace Jalvezo.ModelManage
{
	/// <summary>モーションクリップごとのイベント情報</summary>
	public class MotionStateInfo
	{
		public string stateName;	// モーションの呼び出し名
		public string clipName;		// モーションのファイル名
		public string clipPath;		// モーションのファイルがある場所
		public List<MotionEventInfo> eventInfos;	// 個別のモーションの情報

		public MotionStateInfo () {
			this.stateName = string.Empty;
			this.clipName = string.Empty;
			this.clipPath = string.Empty;
			// Both constructors start with an empty event list, so Validate's null check fails
			// only if this public field is reassigned to null.
			eventInfos = new List<MotionEventInfo>();
		}
		public MotionStateInfo (string stateName, string clipName, string clipPath) {
			this.stateName = stateName;
			this.clipName = clipName;
			this.clipPath = clipPath;
			eventInfos = new List<MotionEventInfo>();
		}

		public Dictionary<string, object> ToJson()
		{
			Dictionary<string, object> dic = new Dictionary<string, object> ();
			
			dic.Add ("stateName", stateName);
			dic.Add ("clipName", clipName);
			dic.Add ("clipPath", clipPath);
			// eventCount is derived from the list. FromJson never reads it back, so on load the
			// length of the "eventInfo" list is what counts.
			dic.Add ("eventCount", eventInfos.Count);
			
			List<object> events = new List<object> ();
			foreach (MotionEventInfo eventInfo in eventInfos) {
				events.Add (eventInfo.ToJson());
			}
			dic.Add ("eventInfo", events);
			return dic;
		}

		public void FromJson(Dictionary<string, object> json)
		{
			// Missing keys fall back to empty strings, which Validate then rejects.
			this.stateName = json.GetString ("stateName", string.Empty);
			this.clipName = json.GetString ("clipName", string.Empty);
			this.clipPath = json.GetString ("clipPath", string.Empty);
			// Clearing first means a second FromJson call replaces the events instead of appending
			// to them.
			eventInfos.Clear ();
			var events = json.GetList ("eventInfo");
			// Every element of the list must be a dictionary; any other element type makes the
			// foreach cast throw.
			foreach (Dictionary<string, object> e1 in events) {
				MotionEventInfo eventInfo = new MotionEventInfo ();
				eventInfo.FromJson (e1);
				eventInfos.Add (eventInfo);
			}
		}

		// モーション情報のチェック
		public static void Validate(MotionStateInfo info)
		{
			if (info == null) {
				throw new Exception ("データがありません");
			}
			if (info.eventInfos == null) {
				throw new Exception ("イベント情報が正しくありません");
			}
			if (string.IsNullOrEmpty (info.stateName)) {
				throw new Exception ("ステート名が設定されてません");
			}
			if (string.IsNullOrEmpty (info.clipName)) {
				throw new Exception ("クリップ名が設定されてません");
			}
			if (string.IsNullOrEmpty (info.clipPath)) {
				throw new Exception ("AnimationClipのファイルパスが設定されてません");
			}
			// The field checks run first and stop at the first empty value. Only then is each
			// event checked, and the first invalid event's exception reaches the caller.
			foreach (MotionEventInfo eventInfo in info.eventInfos) {
				try {
					MotionEventInfo.Validate (eventInfo);
				} catch (Exception e) {
					throw e;
				}
			}
		}
	}
}
