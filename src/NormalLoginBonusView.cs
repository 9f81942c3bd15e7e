/*
 * Plays the daily login bonus on a board of circles, one per day of the round. Initialize records
 * the login day, stamps earlier days, places thumbnails on today and later days, and builds
 * today's get message. Play starts a state chain: the title effect, then the character slides in
 * and opens a balloon with that message, then light and flash effects mark today's circle before
 * the finishing callback runs. Update drives the state machine each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalvezo.Common;
using System;
using Jalvezo.Utils;
using Peldaria;

public class NormalLoginBonusView : MonoBehaviour
{
	[SerializeField]
	Transform frontPanel;

	[SerializeField]
	Transform middlePanel;

	[SerializeField]
	List<Transform> circleTransformList;

	[SerializeField]
	List<Transform> getEffectPointList;

	[SerializeField]
	GameObject characterContainer;

	[SerializeField]
	GameObject pivot;

	Action callBack;

	StateMachine<PlayState> stateMachine;

	enum PlayState
	{
		Title,
		Character,
		Effect,
		Finish
	}

	Balloon baloon;

	string bonusGetMessage;

	/// <summary>
	/// One-based day of the round: day N maps to index N-1 in circleTransformList and
	/// getEffectPointList.
	/// </summary>
	int loginCount;

	public void Initialize (PersonLoginBonus status, IncentiveMaster item, Action callBack)
	{
		loginCount = status.day;

		SetRoundIncentiveThumbnails (status.round_incentives);

		this.callBack = callBack;
	}

	void SetRoundIncentiveThumbnails (List<LoginBonusIncentiveMaster> incentiveList)
	{
		for (var i = 0; i < incentiveList.Count; i++) {
			// Example: loginCount 3 stamps indexes 0 and 1, puts thumbnails on indexes 2 onward,
			// and builds the message from index 2.
			if (i + 1 >= loginCount) {
				var prefab = incentiveList [i].content.content_list [0];

				CreateIncentiveThumbnail (prefab, i);

				if (i + 1 == loginCount) {
					// Accessories and items keep their names in different masters, so the cast
					// follows content_type.
					if (prefab.content_type == ContentType.accessory) {
						var master = prefab.Master as AccessoryMaster;
						bonusGetMessage = Localizer.Translate (DictionaryKeys.LoginBonus.DayLoginGet, master.Name, prefab.ContentAmount);
					} else {
						var master = prefab.Master as ItemMaster;
						bonusGetMessage = Localizer.Translate (DictionaryKeys.LoginBonus.DayLoginGet, master.Name, prefab.ContentAmount);
				
					}
				}
			} else {
				var bonusGetStamp = Unity.LoadPrefab (LoginBonusController.DirectionParams.BonusGetStamp);

				Unity.AddChild (circleTransformList [i].gameObject, bonusGetStamp);
			}
		}
	}

	public void Play ()
	{
		this.gameObject.SetActive (true);

		stateMachine.SetState (PlayState.Title);
	}

	void CreateIncentiveThumbnail (IncentiveContent content, int index)
	{
		var prefab = Unity.LoadThumbnail (content, ItemThumbnailBase.ThumbnailType.Large, circleTransformList [index].gameObject, 3, false);
		
		// Thumbnails on the board only display rewards, so their ButtonAction is turned off.
		prefab.GetComponent<ButtonAction> ().Enabled = false;
	}

	void Update ()
	{
		stateMachine.Update ();
	}

	void Awake ()
	{
		stateMachine = new StateMachine<PlayState> ();

		stateMachine.AddState (PlayState.Title,
			delegate {

				EffectManager.Instance.Play (LoginBonusController.DirectionParams.NormalBonusTitle,
					frontPanel.gameObject,
					LoginBonusController.DirectionParams.OffsetDict ["NormalBonusTitle"],
					delegate {
						stateMachine.SetState (PlayState.Character);
					}
				,
					false);

				LoginBonusSoundController.PlayLoginBonusTitleSound ();
			}
		);

		stateMachine.AddState (PlayState.Character,
			delegate {

				var character = Unity.LoadPrefab (LoginBonusController.DirectionParams.BoyCharacter);

				var trans = SlideTransition.Attach (
					character,
					SlideTransition.TransitionDirection.Down,
					SlideTransition.TransitionDistance._700,
					delegate {

						// The balloon is created only after the slide finishes, and the Effect
						// state is set in that same delegate.
						baloon = Balloon.Create (pivot, LoginBonusController.DirectionParams.Baloon,
							UIWidget.Pivot.BottomRight, 5);
						baloon.TransitionTime = 0.2f;

						baloon.OpenEvent = b => {
							b.GetComponent<LabelEffectController> ().Text = bonusGetMessage;
						}
						;

						baloon.Open ();

						stateMachine.SetState (PlayState.Effect);
					})
				;

				trans.StartTransition (700);

				Unity.AddChild (characterContainer, character);

			}
		);

		stateMachine.AddState (PlayState.Effect,
			delegate {
				var lightEffect = EffectManager.Instance.Play (
					                  LoginBonusController.DirectionParams.LightEffect,
					                  middlePanel.gameObject,
					                  null,
					                  false);
				// Indexes loginCount-1, so loginCount must be at least 1 and within both lists.
				lightEffect.transform.localPosition = circleTransformList [loginCount - 1].localPosition;


				var flashEffect = EffectManager.Instance.Play (
					                  LoginBonusController.DirectionParams.FlashEffect,
					                  getEffectPointList [loginCount - 1].gameObject,
					                  null,
					                  false);

				// Finish is set right after the effects start, without waiting for them to end.
				stateMachine.SetState (PlayState.Finish);
				LoginBonusSoundController.PlayItemFlashSound ();
			}
		);

		stateMachine.AddState (PlayState.Finish,
			delegate {
				callBack.Invoke ();
			}
		);
	
	}
}
