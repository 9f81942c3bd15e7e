/*
 * Plays the event login bonus for the first entry of an external bonus list, as a chain of states
 * in which each effect's end delegate sets the next state. Initialize copies today's reward, and
 * the next reward if one exists, into displayData and stores the finishing callback. Play then
 * starts at Title, and Update drives the state machine each frame. The chain runs title, reward
 * icon, reward text, then character and balloon; with a next reward it waits for OnTouchAction,
 * swaps the balloon text and shows the next reward before finishing. Initialize must run before
 * Play.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalvezo.Common;
using Jalvezo.Utils;
using Peldaria;
using System;

public class EventLoginBonusView : MonoBehaviour
{


	[SerializeField]
	GameObject characterContainer;

	[SerializeField]
	GameObject pivot;

	/// <summary>
	/// Created in CharacterAndBalloonEmit; OnTouchAction and the NextItem and NextEffect states
	/// reuse it, so they only work after CharacterIn has run.
	/// </summary>
	Balloon balloon;

	/// <summary>
	/// Layer that reward effects are moved onto with Unity.SetLayer right after they are spawned.
	/// </summary>
	readonly int Layer = LoginBonusController.DirectionParams.LoginBonusLayer;

	Action callBack;

	/// <summary>
	/// Tap target for moving on to the next reward; Initialize disables its action and only
	/// CheckNextExist enables it again.
	/// </summary>
	[SerializeField]
	ButtonAction touchMask;

	DisplayData displayData;

	/// <summary>
	/// Set only when the first bonus carries a next_bonus; CheckNextExist branches on it.
	/// </summary>
	bool IsNextExist;

	StateMachine<PlayState> stateMachine;

	/// <summary>
	/// Filled by GetItem and then GetEffect, so index 0 is the reward icon effect and index 1 is
	/// the reward text, both hidden by OnTouchAction.
	/// </summary>
	List<GameObject> getItemAndEffectObjectList;

	static readonly float WaitSecCount = 2f;

	public void Initialize (List<ExternalLoginBonusCurrent> incentiveList, Action callBack)
	{
		// Only the first list entry and the first content of each bonus are read; an empty list
		// throws on the index.
		displayData = new DisplayData ();

		touchMask.ActionEnabled = false;

		if (incentiveList [0].next_bonus != null) {
			IncentiveContent nextBonus = incentiveList [0].next_bonus.content.content_list [0];
			// displayData is a struct field, so calling its setter here updates the stored value
			// in place.
			displayData.SetNextItemData (
				nextBonus.ContentId,
				LoginBonusController.GetItemNameById (nextBonus.ContentId),
				nextBonus.ContentAmount);
			IsNextExist = true;
		}

		// Example: current_day 3 gives Day 3, which later becomes the title label text and the day
		// in the get message.
		IncentiveContent currentBonus = incentiveList [0].current_bonus.content.content_list [0];
		displayData.SetGetItemData (
			incentiveList [0].current_day,
			currentBonus.ContentId,
			LoginBonusController.GetItemNameById (currentBonus.ContentId),
			currentBonus.ContentAmount);

		this.callBack = callBack;
	}

	public void Play ()
	{
		// If the object starts inactive, activating it first lets Unity run Awake, which builds
		// the state machine before SetState uses it.
		this.gameObject.SetActive (true);
		stateMachine.SetState (PlayState.Title);
	}

	public void OnTouchAction ()
	{
		// Reads indexes 0 and 1, so it assumes both GetItem and GetEffect have already run.
		getItemAndEffectObjectList [0].SetActive (false);
		getItemAndEffectObjectList [1].SetActive (false);

		// The move to NextItem waits until the balloon has finished closing, so the next reward
		// appears after today's text is gone.
		balloon.CloseEvent = delegate {
			stateMachine.SetState (PlayState.NextItem);
		};

		balloon.Close (false);

		touchMask.gameObject.SetActive (false);
	}

	void CharacterAndBalloonEmit ()
	{
		var character = Unity.LoadPrefab (LoginBonusController.DirectionParams.GirlCharacter);

		// The slide's completion delegate is empty, so the balloon below is created right away
		// rather than after the slide ends.
		var trans = SlideTransition.Attach (
			            character,
			            SlideTransition.TransitionDirection.Down,
			            SlideTransition.TransitionDistance._700,
			            delegate {
			})
		;

		trans.StartTransition (700);

		Unity.AddChild (characterContainer, character);

		balloon = Balloon.Create (pivot, 
			LoginBonusController.DirectionParams.Baloon, 
			UIWidget.Pivot.BottomRight,
			5);

		balloon.TransitionTime = 0.2f;

		// The get message is written once the balloon has opened, and only then does the sequence
		// go on to CheckNextExist.
		balloon.OpenEvent = (b) => {
			var label = b.GetComponent<LabelEffectController> ();
			label.Text = Localizer.Translate (DictionaryKeys.LoginBonus.EventLoginGet,
				displayData.Day,
				displayData.GetItemTitle,
				displayData.GetItemAmount);
			stateMachine.SetState (PlayState.CheckNextExist);
		};

		balloon.Open ();
	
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
				// The order Title, GetItem, GetEffect, CharacterIn comes entirely from these end
				// delegates; an effect that never ends stalls the chain.
				var titleEffect = EffectManager.Instance.Play (
					LoginBonusController.DirectionParams.EventBonusTitle,
					this.gameObject,
					LoginBonusController.DirectionParams.OffsetDict ["EventBonusTitle"],
					delegate {
						stateMachine.SetState (PlayState.GetItem);
					}
				,
					false);

				titleEffect.GetComponent<LabelEffectController> ().Text = displayData.Day.ToString ();

				LoginBonusSoundController.PlayEventLoginBonusTitleSound ();
			}
		);

		stateMachine.AddState (PlayState.GetItem,
			delegate {
				// A fresh list on each pass, so OnTouchAction only sees the effects from the
				// current run.
				getItemAndEffectObjectList = new List<GameObject> ();

				var getItemEffect = EffectManager.Instance.Play (
					                    LoginBonusController.DirectionParams.ItemGetEffect,
					                    this.gameObject,
					                    LoginBonusController.DirectionParams.OffsetDict ["ItemGetEffect"],
					                    delegate {
						stateMachine.SetState (PlayState.GetEffect);
					},
					                    false);						
				Unity.SetLayer (getItemEffect.transform, Layer);

				var commonRewardIcon = getItemEffect.GetComponent<CommonRewardEffectController> ();
				commonRewardIcon.SetData (
					displayData.GetItemId,
					displayData.GetItemTitle,
					displayData.GetItemAmount, true);

				getItemAndEffectObjectList.Add (getItemEffect);
			}
		);

		stateMachine.AddState (PlayState.GetEffect,
			delegate {		
				var itemGetText = EffectManager.Instance.Play (
					                  LoginBonusController.DirectionParams.ItemGetText,
					                  this.gameObject,
					                  LoginBonusController.DirectionParams.OffsetDict ["ItemGetText"],
					                  delegate {
						stateMachine.SetState (PlayState.CharacterIn);
					},
					                  false);

				Unity.SetLayer (itemGetText.transform, Layer);
				getItemAndEffectObjectList.Add (itemGetText);

				LoginBonusSoundController.PlayGetLetterSound ();

			}
		);

		stateMachine.AddState (PlayState.CharacterIn,
			delegate {
				CharacterAndBalloonEmit ();
			}
		);

		stateMachine.AddState (PlayState.CheckNextExist,
			delegate {
				// Without a next reward the touch mask is hidden and the sequence finishes at
				// once; otherwise it waits for a tap that reaches OnTouchAction.
				if (!IsNextExist) {
					touchMask.gameObject.SetActive (false);
					stateMachine.SetState (PlayState.EffectFinish);
				} else {
					touchMask.ActionEnabled = true;
				}
			}
		);


		stateMachine.AddState (PlayState.NextItem,
			delegate {

				// Replacing OpenEvent means the balloon reopened at the end of NextEffect shows
				// the next reward text and no longer moves to CheckNextExist.
				balloon.OpenEvent = (b) => {
					var label = b.GetComponent<LabelEffectController> ();
					label.Text = Localizer.Translate (DictionaryKeys.LoginBonus.EventLoginNext,
						displayData.NextItemTitle,
						displayData.NextItemAmount);
				};

				var nextItemGetEffect = EffectManager.Instance.Play (
					                        LoginBonusController.DirectionParams.ItemGetEffect,
					                        this.gameObject,
					                        LoginBonusController.DirectionParams.OffsetDict ["ItemGetEffect"],
					                        delegate {
						stateMachine.SetState (PlayState.NextEffect);
					},
					                        false);
				
				Unity.SetLayer (nextItemGetEffect.transform, Layer);

				var commonRewardIcon = nextItemGetEffect.GetComponent<CommonRewardEffectController> ();
				commonRewardIcon.SetData (
					displayData.NextItemId,
					displayData.NextItemTitle,
					displayData.NextItemAmount, true);
			}
		);

		stateMachine.AddState (PlayState.NextEffect,
			delegate {		

				var itemNextEffect = EffectManager.Instance.Play (
					                     LoginBonusController.DirectionParams.ItemNextText,
					                     this.gameObject,
					                     LoginBonusController.DirectionParams.OffsetDict ["ItemNextText"],
					                     delegate {
						stateMachine.SetState (PlayState.EffectFinish);
						// Reopening the balloon fires the OpenEvent set in NextItem, which writes
						// the next-reward message.
						balloon.Open ();
					},
					                     false);

				LoginBonusSoundController.PlayNextLetterSound ();

			}
		);


		stateMachine.AddState (PlayState.EffectFinish,
			delegate {
				// The callback passed by LoginBonusController re-enables its screen mask, so a tap
				// moves on to the next view.
				callBack.Invoke ();	
			}
		);
	}

	enum PlayState
	{
		Title,
		GetItem,
		GetEffect,
		CharacterIn,
		CheckNextExist,
		NextItem,
		NextEffect,
		EffectFinish,
	}

	/// <summary>
	/// Value type kept in a field: its setter methods change the field directly, but a copy taken
	/// into a local would not write back.
	/// </summary>
	struct DisplayData
	{
		public int Day {
			get;
			set;
		}

		public int GetItemId {
			get;
			set;
		}

		public string GetItemTitle {
			get;
			set;
		}

		public int GetItemAmount {
			get;
			set;
		}

		public int NextItemId {
			get;
			set;
		}

		public string NextItemTitle {
			get;
			set;
		}

		public int NextItemAmount {
			get;
			set;
		}

		public void SetGetItemData (int day, int id, string title, int amount)
		{
			Day = day;
			GetItemId = id;
			GetItemTitle = title;
			GetItemAmount = amount;
		}

		public void SetNextItemData (int id, string title, int amount)
		{
			NextItemId = id;
			NextItemTitle = title;
			NextItemAmount = amount;
		}

	}

}
