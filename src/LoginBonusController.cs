/*
 * Runs the whole login bonus presentation through a singleton loaded from a prefab. StartDirection
 * builds a queue of states from the API response: Before, then Event, Normal and Total for each
 * bonus present, then After. Next dequeues one state and enters it. Each bonus view gets a
 * callback that re-enables the screen mask, and a tap on the mask calls OnTouchScreen, which
 * disables it again and advances. The After state runs the caller's end action, clears the
 * singleton and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using Peldaria;
using System;
using Jalvezo.Common;
using Jalvezo.Utils;

public class LoginBonusController : MonoBehaviour
{
	static LoginBonusController instance;

	/// <summary>
	/// Lazily loads the controller prefab on first access and caches its component; the After state
	/// clears the cache, so a later access loads a new copy.
	/// </summary>
	public static LoginBonusController Instance {
		get {
			if (instance == null) {
				instance = Unity.LoadPrefab (DirectionParams.LoginBonusController).GetComponent<LoginBonusController> ();
			}

			return instance;
		}
	}

	/// <summary>
	/// True from the Before state until the After state runs.
	/// </summary>
	public bool IsOpened {
		get;
		private set;
	}

	StateMachine<LoginBonusViewStatus> stateMachine;

	[SerializeField]
	[ObjectLabelAttribute ("イベントログイン", typeof(GameObject))]
	GameObject eventLogin;

	[ObjectLabelAttribute ("通常ログイン", typeof(GameObject))]
	[SerializeField]
	GameObject normalLogin;

	[ObjectLabelAttribute ("通算ログイン", typeof(GameObject))]
	[SerializeField]
	GameObject totalLogin;

	[SerializeField]
	[ObjectLabelAttribute ("暗転用オブジェクト", typeof(GameObject))]
	GameObject mask;

	/// <summary>
	/// Queue capacity: Before, up to three bonus views and After come to five entries at most.
	/// </summary>
	readonly int StateCount = 5;

	StatusQueue<LoginBonusViewStatus> stateTransQueue;

	Action endAction;

	/// <summary>
	/// GetItemNameById treats ids above this value as accessories, and ids equal to or below it as
	/// items.
	/// </summary>
	static readonly int IdBorder = CommonRewardEffectController.AcceIdBorder;

	/// <summary>
	/// Resource paths, the effect layer and per-effect offsets shared by the three bonus views; the
	/// views look OffsetDict up by these exact keys.
	/// </summary>
	public static class DirectionParams
	{
		public static readonly string LoginBonusController = "Default/Prefabs/UI/LoginBonus/LoginBonus";
		public static readonly string NormalBonusTitle = "Default/Effects/Prefabs/Home/LoginBonus/2050101010/2050101010";
		public static readonly string EventBonusTitle = "Default/Effects/Prefabs/Home/LoginBonus/2050101020/2050101020";
		public static readonly string TotalBonusTitle = "Default/Effects/Prefabs/Home/LoginBonus/2050101030/2050101030";
		public static readonly string ItemGetEffect = "Default/Effects/Prefabs/Home/Basic/2010101010/2010101010";
		public static readonly string ItemGetText = "Default/Effects/Prefabs/Home/Basic/2010101020/2010101020";
		public static readonly string ItemNextText = "Default/Effects/Prefabs/Home/LoginBonus/2050101050/2050101050";
		public static readonly string BonusGetStamp = "Default/Prefabs/UI/LoginBonus/BonusGetStamp";
		public static readonly string LightEffect = "Default/Effects/Prefabs/Home/LoginBonus/2050101040/2050101040";
		public static readonly string FlashEffect = "Default/Effects/Prefabs/Home/LoginBonus/2050101060/2050101060";
		public static readonly string GirlCharacter = "Default/Prefabs/UI/LoginBonus/Character_02";
		public static readonly string BoyCharacter = "Default/Prefabs/UI/LoginBonus/Character_01";
		public static readonly string Baloon = "Default/Prefabs/UI/LoginBonus/Balloon";
		public static readonly int LoginBonusLayer = 22;
		public static readonly Dictionary<string, Vector3> OffsetDict = new Dictionary<string, Vector3> () { 
			{ "EventBonusTitle", new Vector3 (0f, 25, 0f) },
			{ "NormalBonusTitle", new Vector3 (0f, 153, 0f) },
			{ "TotalBonusTitle", new Vector3 (0f, 25, 0f) },
			{ "ItemGetEffect", new Vector3 (0f, -70, 0f) },
			{ "ItemGetText", new Vector3 (0f, -222, 0f) },
			{ "ItemNextText", new Vector3 (0f, -221, 0f) },
			{ "NormalLoginPanel", new Vector3 (0f, 40, 0f) }
		};
	}

	/// <summary>
	/// Bundles the settings for one effect: parent, end callback, resource path, offset and layer,
	/// with the layer defaulting to 22, the same value as LoginBonusLayer.
	/// </summary>
	public class EffectObject
	{
		public EffectObject (GameObject parent, Action endEvent, string effectPath, Vector3 offset, int layer = 22)
		{
			Parent = parent;
			EndEvent = endEvent;
			EffectPath = effectPath;
			Offset = offset;
			Layer = layer;
		}

		public GameObject Parent {
			get;
			private set;
		}

		public Action EndEvent {
			get;
			private set;
		}

		public string EffectPath {
			get;
			private set;
		}

		public Vector3 Offset {
			get;
			private set;
		}

		public int Layer {
			get;
			private set;
		}

	}

	public enum LoginBonusViewStatus
	{
		Before,
		Event,
		Normal,
		Total,
		After
	}

	void Awake ()
	{
		stateMachine = new StateMachine<LoginBonusViewStatus> ();
		stateMachine.AddState (
			LoginBonusViewStatus.Before,
			delegate {
				IsOpened = true;

				// android home key対策
				eventLogin.SetActive (false);
				normalLogin.SetActive (false);
				totalLogin.SetActive (false);

				// Before only hides the panels and moves straight on, so the first thing shown
				// comes from the second queued state.
				Next ();
			}
		);

		// The last delegate, given after a null, deactivates the panel again; each bonus state
		// pairs showing and hiding its own view this way.
		stateMachine.AddState (LoginBonusViewStatus.Event,
			delegate {
				eventLogin.SetActive (true);

				eventLogin.GetComponent<EventLoginBonusView> ().Play ();
			},
			null,
			delegate {
				eventLogin.SetActive (false);
			}
		);

		stateMachine.AddState (LoginBonusViewStatus.Normal,
			delegate {
				normalLogin.SetActive (true);

				normalLogin.GetComponent<NormalLoginBonusView> ().Play ();
			},
			null,
			delegate {
				normalLogin.SetActive (false);
			}
		);

		stateMachine.AddState (LoginBonusViewStatus.Total,
			delegate {
				totalLogin.SetActive (true);

				totalLogin.GetComponent<TotalLoginBonusView> ().Play ();
			},
			null,
			delegate {
				totalLogin.SetActive (false);
			}
		);

		stateMachine.AddState (LoginBonusViewStatus.After,
			delegate {

				// endAction may be null when StartDirection was called without one.
				if (endAction != null) {
					endAction.Invoke ();
				}

				IsOpened = false;
				// Clearing the static reference makes the next Instance access load a new prefab
				// instead of returning this destroyed one.
				instance = null;
				Destroy (this.gameObject);
			}
		);

		// The controller stays hidden until StartDirection activates it.
		this.gameObject.SetActive (false);
	}

	public void StartDirection (LoginBonusGetResponse apiResponse, Action endAction = null)
	{
		this.endAction = endAction;

		this.gameObject.SetActive (true);

		ChoiceLoginDirection (apiResponse);

		// The mask stays untouchable while a view plays, until that view's finishing callback
		// turns it back on.
		SetButtonTouchStatus (false);

		// This first Next enters Before, which calls Next again to show the first queued view.
		Next ();

	}

	void ChoiceLoginDirection (LoginBonusGetResponse apiResponse)
	{
		// A new queue on each call. Example: a response with only a normal bonus queues Before,
		// Normal and After, and three Next calls walk through them in that order.
		stateTransQueue = new StatusQueue<LoginBonusViewStatus> (StateCount);
		stateTransQueue.Enqueue (LoginBonusViewStatus.Before);

		// external_bonus is read through Count, so it must be non-null; the normal and total
		// bonuses are skipped when null.
		if (apiResponse.external_bonus.Count > 0) {
			stateTransQueue.Enqueue (LoginBonusViewStatus.Event);
			eventLogin.GetComponent<EventLoginBonusView> ().Initialize (apiResponse.external_bonus, delegate {
				SetButtonTouchStatus (true);
			});

		}

		if (apiResponse.normal_bonus != null) {
			stateTransQueue.Enqueue (LoginBonusViewStatus.Normal);
			normalLogin.GetComponent<NormalLoginBonusView> ().Initialize (apiResponse.login_status, apiResponse.normal_bonus, delegate {
				SetButtonTouchStatus (true);
			});
		}

		if (apiResponse.total_bonus != null) {
			stateTransQueue.Enqueue (LoginBonusViewStatus.Total);
			totalLogin.GetComponent<TotalLoginBonusView> ().Initialize (apiResponse.login_status, apiResponse.total_bonus, delegate {
				SetButtonTouchStatus (true);
			});
		}

		stateTransQueue.Enqueue (LoginBonusViewStatus.After);
	}

	public void Next ()
	{
		stateMachine.SetState (stateTransQueue.DeQueue ());
	}

	public void OnTouchScreen ()
	{
		// Turning touch off first means further taps do nothing until the next view's callback
		// turns it back on.
		SetButtonTouchStatus (false);
		Next ();
		SoundManager.Instance.PostEvent (SoundEvents.Se.Common.PlayYes);
	}

	public void SetButtonTouchStatus (bool status)
	{
		mask.GetComponent<ButtonAction> ().ActionEnabled = status;
	}

	public static string GetItemNameById (int id)
	{
		// The using blocks dispose each connection before the name is read from the fetched
		// record.
		if (id > IdBorder) {
			AccessoryMaster accessoryMaster;
			using (var conn = new AccessoryMasterConnection ()) {
				accessoryMaster = conn.GetById (id);
			}
			return accessoryMaster.Name;

		} else {
			ItemMaster itemMaster;
			using (var conn = new ItemMasterConnection ()) {
				itemMaster = conn.GetById (id);
			}
			return itemMaster.Name;
		}
 
	}

}
