/*
 * Builds a scenario emotion effect from an emotion id. A switch picks the prefab path under
 * EmotionPath, the sound event and the display offset. The prefab is then loaded from Resources
 * and instantiated, and every child SpriteRenderer is pushed forward by the caller's sort order.
 * The instance, offset and sound name come back in an EmotionInfo; positioning and sound playback
 * are left to the caller.
 */
using UnityEngine;
using Jalvezo.Common;
using System.Collections.Generic;

namespace Jalvezo.Common
{
	public class EmotionFactory {
		/// <summary>
		/// Default offset for every id without its own override; the Upper pair replaces it for
		/// Sweat, Shock, Unclear and Shyly.
		/// </summary>
		private static readonly float BaseOffsetY = 195f;
		private static readonly float BaseOffsetX = -50f;
		private static readonly float UpperOffsetY   = 225f;
		private static readonly float UpperOffsetX   = -75f;
		/// <summary>
		/// Resource path suffixes appended to EmotionPath, with exactly one per id.
		/// </summary>
		private static readonly string EmotionExclamation = "2060101010/2060101010";
		private static readonly string EmotionQuestion = "2060101020/2060101020";
		private static readonly string EmotionHappen = "2060101030/2060101030";
		private static readonly string EmotionHeart  = "2060101040/2060101040";
		private static readonly string EmotionSweat = "2060101050/2060101050";
		private static readonly string EmotionAngry = "2060101060/2060101060";
		private static readonly string EmotionLive = "2060101070/2060101070";
		private static readonly string EmotionNote = "2060101080/2060101080";
		private static readonly string EmotionShock = "2060101090/2060101090";
		private static readonly string EmotionUnclear = "2060101100/2060101100";
		private static readonly string EmotionImpatience = "2060101110/2060101110";
		private static readonly string EmotionPerceive = "2060101120/2060101120";
		private static readonly string EmotionShyly = "2060101130/2060101130";
		private static readonly string EmotionSleep = "2060101140/2060101140";
		private static readonly string EmotionTwinkle = "2060101150/2060101150";
		private static readonly string EmotionSmoke = "2060101160/2060101160";

		/// <summary>
		/// The switch in CreateEmotion matches these against name case-sensitively.
		/// </summary>
		private const string IdExclamation   = "Exclamation";   // ！
		private const string IdQuestion      = "Question";      // ？
		private const string IdHappen        = "Happen";        // はてなマーク
		private const string IdHeart         = "Heart";         // ハート
		private const string IdSweat         = "Sweat";         // 汗
		private const string IdAngry         = "Angry";         // 血管マーク
		private const string IdLive          = "Live";          // ライブ
		private const string IdNote          = "Note";          // 音楽記号
		private const string IdShock         = "Shock";         // ちーん
		private const string IdUnclear       = "Unclear";       // もやもや
		private const string IdImpatience    = "Impatience";    // イライラ
		private const string IdPerceive      = "Perceive";      // 感知
		private const string IdShyly         = "Shyly";         // 照れ
		private const string IdSleep         = "Sleep";         // 眠り
		private const string IdTwinkle       = "Twinkle";       // キラン
		private const string IdSmoke         = "Smoke";         // 爆煙

		private const string EmotionPath = "Default/Effects/Prefabs/Home/Scenario/";
		private static Dictionary<string, int> ecx;

		/// <summary>
		/// Result of CreateEmotion; emotion stays null when nothing is found at the path.
		/// </summary>
		public struct EmotionInfo {
			public GameObject emotion;
			public float x;
			public float y;
			public string soundEvent;
		}

		/// <summary>
		/// An unknown name leaves path and sound empty and keeps the base offset, so the load is
		/// tried on the bare EmotionPath folder. order is added to each renderer's sortingOrder,
		/// not assigned over it.
		/// </summary>
		public static EmotionInfo CreateEmotion(string name,int order) {
			var obj = new EmotionInfo ();
			float x = BaseOffsetX;
			float y = BaseOffsetY;
			string path = string.Empty;
			string sound = string.Empty;

			switch (name) {
			case IdExclamation :
				path = EmotionExclamation;
				sound = SoundEvents.Se.Scenario.PlayExclamation;
				break;
			case IdQuestion :
				path = EmotionQuestion;
				sound = SoundEvents.Se.Scenario.PlayQuestion;
				break;
			case IdHappen :
				path = EmotionHappen;
				sound = SoundEvents.Se.Scenario.PlayHappen;
				break;
			case IdHeart :
				path = EmotionHeart;
				sound = SoundEvents.Se.Scenario.PlayHeart;
				break;
			case IdSweat :
				path = EmotionSweat;
				x = UpperOffsetX;
				y =  UpperOffsetY;
				sound = SoundEvents.Se.Scenario.PlaySweat;
				break;
			case IdAngry :
				path = EmotionAngry;
				// Angry uses its own offset, (-35, 205), instead of one of the shared pairs.
				x = -35f;
				y = 205f;
				sound = SoundEvents.Se.Scenario.PlayAngry;
				break;
			case IdLive :
				path = EmotionLive;
				sound = SoundEvents.Se.Scenario.PlayLive;
				break;
			case IdNote :
				path = EmotionNote;
				sound = SoundEvents.Se.Scenario.PlayNote;
				break;
			case IdShock :
				path = EmotionShock;
				x = UpperOffsetX;
				y =  UpperOffsetY;
				sound = SoundEvents.Se.Scenario.PlayShock;
				break;
			case IdUnclear :
				path = EmotionUnclear;
				x = UpperOffsetX;
				y =  UpperOffsetY;
				sound = SoundEvents.Se.Scenario.PlayUnclear;
				break;
			case IdImpatience :
				path = EmotionImpatience;
				sound = SoundEvents.Se.Scenario.PlayImpatience;
				break;
			case IdPerceive :
				path = EmotionPerceive;
				sound = SoundEvents.Se.Scenario.PlayPerceive;
				break;
			case IdShyly :
				path = EmotionShyly;
				x = UpperOffsetX;
				y =  UpperOffsetY;
				sound = SoundEvents.Se.Scenario.PlayShyly;
				break;
			case IdSleep :
				path = EmotionSleep;
				sound = SoundEvents.Se.Scenario.PlaySleep;
				break;
			case IdTwinkle :
				path = EmotionTwinkle;
				sound = SoundEvents.Se.Scenario.PlayTwinkle;
				break;
			case IdSmoke :
				path = EmotionSmoke;
				// Smoke has no offset at all.
				x = 0f;
				y = 0f;
				sound = SoundEvents.Se.Scenario.PlaySmoke;
				break;
			};

			// Resources.Load returns null when no asset exists at the combined path; then no
			// instance is made and only the offset and sound are filled.
			var prefab = Resources.Load (EmotionPath + path);
			if (prefab != null) {
				obj.emotion = Object.Instantiate (prefab) as GameObject;
				//エモーションを出したタイミングで自動ソートされるようにする
				var list = obj.emotion.GetComponentsInChildren<SpriteRenderer> ();
				foreach (var ent in list) {
					ent.sortingOrder += order;
				}
			}

			obj.x = x;
			obj.y = y;
			obj.soundEvent = sound;

			return obj;
		}
	}
}
