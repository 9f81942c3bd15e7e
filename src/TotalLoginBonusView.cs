/*
 * Plays the total login bonus for one reward. Initialize stores the finishing callback and copies
 * the total day count and the incentive's first content, with its name looked up by id. Play
 * starts a state chain in which each effect's end delegate sets the next state: title with the day
 * count, reward icon, reward text, then the character slides in. A balloon then opens with the
 * total login message, after which Finish invokes the callback. Update drives the state machine
 * each frame.
 */
using UnityEngine;
using Jalvezo.Common;
using Jalvezo.Utils;
using Peldaria;
using System;

public class TotalLoginBonusView : MonoBehaviour
{

	[SerializeField]
	GameObject characterContainer;

	StateMachine<PlayState> stateMachne;

	/// <summary>
	/// A struct field, so the property assignments in Initialize change the stored value in place.
	/// </summary>
	IncentiveData effectDisplayData;

	Balloon balloon;

	Action callBack;

	[SerializeField]
	GameObject pivot;

	/// <summary>
	/// Layer the reward effects are moved onto right after they spawn.
	/// </summary>
	readonly int Layer = LoginBonusController.DirectionParams.LoginBonusLayer;

	public struct IncentiveData
	{
		public int Day {
			get;
			set;
		}

		public int Id {
			get;
			set;
		}

		public string Title {
			get;
			set;
		}

		public int Amount {
			get;
			set;
		}
	}

	/// <summary>
	/// Initialize the specified status, item and callBack.
	/// </summary>
	/// <param name="status">Status.</param>
	/// <param name="item">Item.</param>
	/// <param name="callBack">Call back.</param>
	public void Initialize (PersonLoginBonus status, IncentiveMaster item, Action callBack)
	{
		this.callBack = callBack;
		effectDisplayData = new IncentiveData ();
		effectDisplayData.Day = status.total_day;
		// Only the first content of the incentive is shown; an empty content_list throws here.
		effectDisplayData.Id = item.content_list [0].ContentId;
		effectDisplayData.Title = LoginBonusController.GetItemNameById (effectDisplayData.Id);
		effectDisplayData.Amount = item.content_list [0].ContentAmount;
	}

	public void Play ()
	{
		// Activation comes first so that, if the object was inactive, Awake builds stateMachne
		// before SetState uses it.
		this.gameObject.SetActive (true);
		stateMachne.SetState (PlayState.Title);
	}

	void Update ()
	{
		stateMachne.Update ();
	}

	void Awake ()
	{
		stateMachne = new StateMachine<PlayState> ();
		stateMachne.AddState (PlayState.Title,
			delegate {
				var titleEffect = EffectManager.Instance.Play (
					                  LoginBonusController.DirectionParams.TotalBonusTitle,
					                  this.gameObject,
					                  LoginBonusController.DirectionParams.OffsetDict ["TotalBonusTitle"],
					                  delegate {
						stateMachne.SetState (PlayState.GetItem);
					},
					                  false);

				// Example: total_day 30 sets the title label text to 30.
				titleEffect.GetComponent<LabelEffectController> ().Text = effectDisplayData.Day.ToString ();
				// Reuses the event title sound.
				LoginBonusSoundController.PlayEventLoginBonusTitleSound ();
			}
		);

		stateMachne.AddState (PlayState.GetItem,
			delegate {

				var getItemEffect = EffectManager.Instance.Play (
					                    LoginBonusController.DirectionParams.ItemGetEffect,
					                    this.gameObject,
					                    LoginBonusController.DirectionParams.OffsetDict ["ItemGetEffect"],
					                    delegate {
						stateMachne.SetState (PlayState.GetEffect);
					},
					                    false);
				
				Unity.SetLayer (getItemEffect.transform, Layer);

				var commonRewardIcon = getItemEffect.GetComponent<CommonRewardEffectController> ();

				commonRewardIcon.SetData (effectDisplayData.Id,
					effectDisplayData.Title,
					effectDisplayData.Amount, true);
			}
		);

		stateMachne.AddState (PlayState.GetEffect,
			delegate {
				
				var itemGetText = EffectManager.Instance.Play (
					                  LoginBonusController.DirectionParams.ItemGetText,
					                  this.gameObject,
					                  LoginBonusController.DirectionParams.OffsetDict ["ItemGetText"],
					                  delegate {
						stateMachne.SetState (PlayState.Character);
					},
					                  false);

				Unity.SetLayer (itemGetText.transform, Layer);
				LoginBonusSoundController.PlayGetLetterSound ();

			}
		);

		stateMachne.AddState (PlayState.Character,
			delegate {
				
				var character = Unity.LoadPrefab (LoginBonusController.DirectionParams.GirlCharacter);

				var trans = SlideTransition.Attach (
					character,
					SlideTransition.TransitionDirection.Down,
					SlideTransition.TransitionDistance._700,
					delegate {
						
						// The balloon is created only once the slide has finished.
						balloon = Balloon.Create (pivot, LoginBonusController.DirectionParams.Baloon,
							UIWidget.Pivot.BottomRight, 5);

						balloon.TransitionTime = 0.2f;

						balloon.OpenEvent = (b) => {
							var label = b.GetComponent<LabelEffectController> ();
							label.Text = Localizer.Translate (DictionaryKeys.LoginBonus.TotalLoginGet,
								effectDisplayData.Day,
								effectDisplayData.Title,
								effectDisplayData.Amount);

							// Finishing waits for the balloon to open with the message, not for a
							// tap.
							stateMachne.SetState (PlayState.Finish);
						};

						balloon.Open ();

					})
				;

				trans.StartTransition (700);

				Unity.AddChild (characterContainer, character);

			}
		);

		stateMachne.AddState (PlayState.Finish,
			delegate {
				// The callback from LoginBonusController re-enables its screen mask, so the next
				// tap advances its queue.
				callBack.Invoke ();
			}
		);

	}

	enum PlayState
	{
		Title,
		GetItem,
		GetEffect,
		Character,
		Finish
	}
}
