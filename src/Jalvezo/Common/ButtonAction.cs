/*
 * Turns pointer messages sent to this GameObject (hover, press, select, click, drag) into the
 * matching EventDelegate lists and optional sound events. A press asks InputValidater for a lock
 * in the button's input group, and most handlers do nothing unless that lock is held. Update
 * drives the long-press and repeating-press timers and returns the lock on the frame after a
 * release or a handled long press. When disabled, the colors of the child widgets are dimmed, and
 * the serialized sound strings are parsed in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalvezo.Common {
	
	public class ButtonAction : MonoBehaviour {
		
		/// <summary>
		/// Each member except Max is a single bit, and its integer value is also the key into
		/// soundEvents. Max is 13, which equals the number of flags rather than being a flag
		/// itself.
		/// </summary>
		public enum Events : int {
			OnHoverOver = 1,
			OnHoverOut = 2,
			OnPress = 4,
			OnRelease = 8,
			OnSelect = 16,
			OnDeselect = 32,
			OnClick_Tap = 64,
			OnDoubleClick_Tap = 128,
			OnDragOver = 256,
			OnDragOut = 512,
			OnLongPress = 1024,
			OnDragEnd = 2048,
			OnPressInterval = 4096,
			
			Max = 13
		}

		[SerializeField]
		[HideInInspector]
		private Collider collider;

		static readonly float ClickTransitionTime = 0.12f;
		static readonly Vector3 TransitionScaleUp = new Vector3(1.1f, 1.1f, 1.1f);
		static readonly Vector3 TransitionScaleDown = new Vector3(0.94f, 0.94f, 0.94f);
		public static readonly float DisableColorRate = 0.454f;	
		
		static readonly float LongPressTimeDefault = 0.5f;
		
		/// <summary>
		/// Repeat timing while held: the first repeat comes after 1 s and each later gap is halved,
		/// with a floor of 0.075 s. For example 1, 0.5, 0.25 and 0.125, then 0.0625 is raised to
		/// 0.075.
		/// </summary>
		static readonly float PressIntervalDefaultTime = 1;
		static readonly float PressIntervalMinTime = 0.075f;
		static readonly float PressIntervalMag = 0.5f;

		static readonly float DefaultWaitUnlockTime = 0.25f;
		static readonly InputValidater.Group DefaultGroup = InputValidater.Group.ID_1;
		/// <summary>
		/// Awake splits each soundEventInfo entry on this character into "&lt;event
		/// value&gt;*&lt;sound event name&gt;".
		/// </summary>
		static readonly char[] SoundEventSplitKey = new char[] { '*' };

		[SerializeField]
		[HideInInspector]
		private List<EventDelegate> onHoverOver = new List<EventDelegate>();
		[HideInInspector]
		[SerializeField]
		private List<EventDelegate> onHoverOut = new List<EventDelegate>();
		[HideInInspector]
		[SerializeField]
		private List<EventDelegate> onPress = new List<EventDelegate>();
		[SerializeField]
		[HideInInspector]
		private List<EventDelegate> onLongPress = new List<EventDelegate>();
		[HideInInspector]
		[SerializeField]
		private List<EventDelegate> onRelease = new List<EventDelegate>();
		[SerializeField]
		[HideInInspector]
		private List<EventDelegate> onSelect = new List<EventDelegate>();
		[HideInInspector]
		[SerializeField]
		private List<EventDelegate> onDeselect = new List<EventDelegate>();
		[SerializeField]
		[HideInInspector]
		private List<EventDelegate> onClick = new List<EventDelegate>();
		[HideInInspector]
		[SerializeField]
		private List<EventDelegate> onDoubleClick = new List<EventDelegate>();
		[SerializeField]
		[HideInInspector]
		private List<EventDelegate> onDragOver = new List<EventDelegate>();
		[SerializeField]
		[HideInInspector]
		private List<EventDelegate> onDragOut = new List<EventDelegate>();
		[SerializeField]
		[HideInInspector]
		private List<EventDelegate> onDragEnd = new List<EventDelegate>();
		[SerializeField]
		[HideInInspector]
		private List<EventDelegate> onPressInterval = new List<EventDelegate>();

		/// <summary>
		/// Each entry must contain the separator and start with an integer, because Awake uses
		/// int.Parse and reads index 1. A repeated event value makes Dictionary.Add throw.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private List<string> soundEventInfo = new List<string>();
		private Dictionary<int, string> soundEvents = new Dictionary<int, string>();

		/// <summary>
		/// The button's own on/off flag. It hides the inherited Behaviour.enabled and is separate
		/// from whether the component runs.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private bool enabled = true;
		[SerializeField]
		[HideInInspector]
		private bool isColorChangeEable = true;
		[SerializeField]
		[HideInInspector]
		private bool enabledAnimaion = true;
		[SerializeField]
		[HideInInspector]
		private bool isTransitionScaleUp = true;
		[SerializeField]
		[HideInInspector]
		private bool isAutoAdjust = true;
		[HideInInspector]
		[SerializeField]
		private float waitUnlockTime = DefaultWaitUnlockTime;
		[HideInInspector]
		[SerializeField]
		private InputValidater.Group inputGroup = DefaultGroup;
		
		/// <summary>
		/// Filled in Awake with every UIWidget in the children and its color at that time.
		/// </summary>
		private List<WidgetParams> childWidgets = new List<WidgetParams>();
		/// <summary>
		/// Zero means no long press is pending. UpdateLongPressTime only measures while this is
		/// above zero.
		/// </summary>
		private float pressStartTime;
		
		/// <summary>
		/// The first field is the hold time accumulated toward the next repeat, and the second is
		/// the current gap, which shrinks after each repeat.
		/// </summary>
		private float pressIntervalDeltaTime;
		private float pressIntervalTime;
		/// <summary>
		/// True when no press is active. A release that arrives without a lock is ignored only in
		/// that state.
		/// </summary>
		private bool isRelease = true;
		/// <summary>
		/// Set once the scale-in animation finishes, so a release knows whether to scale back now
		/// or let ClickInTransitionEnd do it.
		/// </summary>
		private bool isTransition;
		private InputLockInfo lockInfo;
		/// <summary>
		/// Defers giving back the lock to the next Update, so an OnClick arriving before then still
		/// finds lockInfo set.
		/// </summary>
		private bool isUnlock;
		private bool isOver;

		/// <summary>
		/// Besides setting the flag, it recolors (when color change is on), gives back any held
		/// lock and toggles the collider, so input stops reaching the button.
		/// </summary>
		public bool Enabled {
			get {
				return (this.enabled);
			}
			set {
				if (this.enabled != value) {
					if (this.IsColorChangeEable) {
						this.SetEnabledButton(value);
					}
					if (this.lockInfo != null) {
						this.lockInfo.Unlock(GetInstanceID());
						this.lockInfo = null;
					}
					this.enabled = value;
					this.Collider.enabled = value;
				}
			}
		}

		/// <summary>
		/// Flips the same flag as Enabled but leaves colors and the collider alone. Input still
		/// arrives, and the handlers return early.
		/// </summary>
		public bool ActionEnabled {
			get {
				return (this.enabled);
			}
			set {
				if (this.enabled != value) {
					if (this.lockInfo != null) {
						this.lockInfo.Unlock(GetInstanceID());
						this.lockInfo = null;
					}
					this.enabled = value;
				}
			}
		}
		
		/// <summary>
		/// Turning this on applies the current state without re-capturing base colors
		/// (SetColorDisable(false)). Turning it off restores the stored base colors.
		/// </summary>
		public bool IsColorChangeEable {
			get {
				return (this.isColorChangeEable);
			}
			set {
				if (this.isColorChangeEable != value) {
					this.isColorChangeEable = value;
					if (this.isColorChangeEable) {
						if (this.Enabled) {
							this.SetColorEnable();
						} else {
							this.SetColorDisable(false);
						}
					} else {
						this.SetColorEnable();
					}
				}
			}
		}
		
		public bool EnabledAnimation {
			get {
				return (this.enabledAnimaion);
			}
			set {
				this.enabledAnimaion = value;
			}
		}
		
		public bool IsTransitionScaleUp {
			get {
				return (this.isTransitionScaleUp);
			}
			set {
				this.isTransitionScaleUp = value;
			}
		}
		
		public bool IsAutoAdjust {
			get {
				return (this.isAutoAdjust);
			}
			set {
				this.isAutoAdjust = value;
			}
		}
		
		public float WaitUnlockTime {
			get {
				return (this.waitUnlockTime);
			}
			set {
				this.waitUnlockTime = value;
			}
		}
		
		public InputValidater.Group InputGroup {
			get {
				return (this.inputGroup);
			}
			set {
				this.inputGroup = value;
			}
		}

		/// <summary>
		/// Lazily finds a Collider, adding a BoxCollider when there is none, so Enabled can always
		/// toggle one.
		/// </summary>
		public Collider Collider {
			get {
				if(this.collider == null) {
					this.collider = this.gameObject.GetComponent<Collider>();
					if(this.collider == null) {
						this.collider = this.gameObject.AddComponent<BoxCollider>();
					}
				}
				return (this.collider);
			}
		}

		/// <summary>
		/// Real seconds since StartLongPress, so it is unaffected by Time.timeScale.
		/// </summary>
		private float LongPressTime {
			get {
				return (Time.realtimeSinceStartup - this.pressStartTime);
			}
		}
		

		/// <summary>
		/// Ignored while a press holds the lock and for a null callback. Max or any combined value
		/// adds nothing.
		/// </summary>
		public void AddDelegate(Events eventIndex, EventDelegate.Callback addEvent) {
			if (this.lockInfo != null) {
				return;
			}
			
			if (addEvent == null) {
				return;
			}
			
			EventDelegate d = new EventDelegate(addEvent);
			switch (eventIndex) {
			case Events.OnHoverOver:
				this.onHoverOver.Add(d);
				break;
			case Events.OnHoverOut:
				this.onHoverOut.Add(d);
				break;
			case Events.OnPress:
				this.onPress.Add(d);
				break;
			case Events.OnRelease:
				this.onRelease.Add(d);
				break;
			case Events.OnSelect:
				this.onSelect.Add(d);
				break;
			case Events.OnDeselect:
				this.onDeselect.Add(d);
				break;
			case Events.OnClick_Tap:
				this.onClick.Add(d);
				break;
			case Events.OnDoubleClick_Tap:
				this.onDoubleClick.Add(d);
				break;
			case Events.OnDragOver:
				this.onDragOver.Add(d);
				break;
			case Events.OnDragOut:
				this.onDragOut.Add(d);
				break;
			case Events.OnLongPress:
				this.onLongPress.Add(d);
				break;
			case Events.OnDragEnd:
				this.onDragEnd.Add(d);
				break;
			case Events.OnPressInterval:
				this.onPressInterval.Add(d);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Hover-out cancels a pending long press.
		/// </summary>
		private void OnHover(bool isOver) {
			if (!this.Enabled) {
				return;
			}
			if (isOver) {
				this.PlaySound((int)Events.OnHoverOver);
				EventDelegate.Execute(this.onHoverOver);
			} else {
				this.PlaySound((int)Events.OnHoverOut);
				EventDelegate.Execute(this.onHoverOut);
				this.EndLongPress();
			}
		}
		
		/// <summary>
		/// A press first asks for the lock; if none is granted the press is dropped. A release with
		/// no lock still runs when isRelease is false. For example, a long press with listeners
		/// gives back the lock, then the release scales back and fires onRelease.
		/// </summary>
		private void OnPress(bool pressed) {
			if (!this.Enabled) {
				return;
			}
			if (this.lockInfo == null && pressed) {
				this.lockInfo = InputValidater.Instance.GetLock(GetInstanceID(), this.WaitUnlockTime, this.InputGroup);
			}
			if (this.lockInfo == null && (pressed || this.isRelease)) {
				return;
			}
			// Starts the long-press clock and resets the repeat timer to its 1 s first gap.
			if (pressed) {
				this.StartLongPress();

				this.isRelease = false;
				this.isTransition = false;
				this.isOver = true;
				this.pressIntervalDeltaTime = 0;
				this.pressIntervalTime = PressIntervalDefaultTime;
				if (this.EnabledAnimation) {
					this.ClickTransitionIn();
				}
				this.PlaySound((int)Events.OnPress);
				EventDelegate.Execute(this.onPress);
			} else {
				// If scale-in has not finished yet, ClickInTransitionEnd will see isRelease and
				// scale back itself.
				if (this.isTransition) {
					this.ClickTransitionOut();
				}
				if (!this.isUnlock) {
					this.isUnlock = true;
				}

				this.isRelease = true;
				this.isOver = false;
				this.EndLongPress();
				this.PlaySound((int)Events.OnRelease);
				EventDelegate.Execute(this.onRelease);
			}
		}
		
		private void OnSelect(bool selected) {
			if (!this.Enabled) {
				return;
			}
			if (this.lockInfo == null) {
				return;
			}
			if (selected) {
				this.PlaySound((int)Events.OnSelect);
				EventDelegate.Execute(this.onSelect);
			} else {
				this.PlaySound((int)Events.OnDeselect);
				EventDelegate.Execute(this.onDeselect);
			}
		}
		
		/// <summary>
		/// Requires the lock. After a long press with listeners has given the lock back, the
		/// following click is ignored.
		/// </summary>
		private void OnClick() {
			if (!this.Enabled) {
				return;
			}
			if (this.lockInfo == null) {
				return;
			}
			this.PlaySound((int)Events.OnClick_Tap);
			EventDelegate.Execute(this.onClick);
		}
		
		/// <summary>
		/// Unlike the other handlers, this one does not check for the lock.
		/// </summary>
		private void OnDoubleClick() {
			if (!this.Enabled) {
				return;
			}
			this.PlaySound((int)Events.OnDoubleClick_Tap);
			EventDelegate.Execute(this.onDoubleClick);
		}

		private void OnDragStart() {
			this.EndLongPress();
		}

		/// <summary>
		/// isOver is updated before the enabled and lock checks, so repeat tracking follows the
		/// pointer even when nothing fires.
		/// </summary>
		private void OnDragOver(GameObject go) {
			this.isOver = true;
			if (!this.Enabled) {
				return;
			}
			if (this.lockInfo == null) {
				return;
			}
			this.PlaySound((int)Events.OnDragOver);
			EventDelegate.Execute(this.onDragOver);
		}

		private void OnDragOut(GameObject go) {
			this.isOver = false;
			if (!this.Enabled) {
				return;
			}
			if (this.lockInfo == null) {
				return;
			}
			this.PlaySound((int)Events.OnDragOut);
			EventDelegate.Execute(this.onDragOut);
			this.EndLongPress();
		}

		private void OnDragEnd() {
			if (!this.Enabled) {
				return;
			}
			if (this.lockInfo == null) {
				return;
			}
			this.isRelease = false;
			this.PlaySound((int)Events.OnDragEnd);
			EventDelegate.Execute(this.onDragEnd);
			this.EndLongPress();
		}
		
		private void StartLongPress() {
			this.pressStartTime = Time.realtimeSinceStartup;
		}
		
		/// <summary>
		/// Fires at most once per press because EndLongPress zeroes the start time. The lock is
		/// given back only when listeners exist; with none, the press can still end in a click.
		/// </summary>
		private void OnLongPress() {
			if (!this.Enabled) {
				return;
			}
			if (this.lockInfo == null) {
				return;
			}
			this.PlaySound((int)Events.OnLongPress);
			EventDelegate.Execute(this.onLongPress);
			if (this.onLongPress.Count > 0) {
				this.isUnlock = true;
			}
			this.EndLongPress();
		}
		
		private void EndLongPress() {
			this.pressStartTime = 0;
		}
		
		/// <summary>
		/// Polled each frame, and fires once the hold reaches 0.5 s.
		/// </summary>
		private void UpdateLongPressTime() {
			if (this.pressStartTime > 0) {
				float longPressTime = this.LongPressTime;
				if (LongPressTimeDefault <= longPressTime) {
					this.OnLongPress();
				}
			}
		}
		
		/// <summary>
		/// Needs the lock and the pointer over the button. Leaving resets the accumulated time but
		/// keeps the shortened gap. It uses scaled Time.deltaTime, unlike the long press.
		/// </summary>
		private void UpdatePressInterval() {
			if (lockInfo == null) {
				return;
			}
			if (!this.isOver) {
				this.pressIntervalDeltaTime = 0;
				return;
			}
			this.pressIntervalDeltaTime += Time.deltaTime;
			if (this.pressIntervalDeltaTime >= this.pressIntervalTime) {
				this.pressIntervalDeltaTime = 0;
				this.pressIntervalTime *= PressIntervalMag;
				if (this.pressIntervalTime <= PressIntervalMinTime) {
					this.pressIntervalTime = PressIntervalMinTime;
				}
				this.OnPressInterval();
			}
		}
		
		private void OnPressInterval() {
			if (!this.Enabled) {
				return;
			}
			if (this.lockInfo == null) {
				return;
			}
			this.PlaySound((int)Events.OnPressInterval);
			EventDelegate.Execute(this.onPressInterval);
		}
		
		/// <summary>
		/// ClickInTransitionEnd is passed as the completion callback, which marks the scale-in
		/// done.
		/// </summary>
		private void ClickTransitionIn() {
			if (this.IsTransitionScaleUp) {
				TransitionManager.Instance.ScaleTo(this.gameObject, TransitionScaleUp, ClickTransitionTime, ClickInTransitionEnd);
			} else {
				TransitionManager.Instance.ScaleTo(this.gameObject, TransitionScaleDown, ClickTransitionTime, ClickInTransitionEnd);
			}
		}
		
		/// <summary>
		/// MissingReferenceException and NullReferenceException from ScaleTo are caught and
		/// discarded, so the release path continues.
		/// </summary>
		private void ClickTransitionOut() {
			try {
				TransitionManager.Instance.ScaleTo(this.gameObject, Vector3.one, ClickTransitionTime, null);
			}
			catch (MissingReferenceException) {}
			catch (System.NullReferenceException) {}
		}
		
		private void ClickInTransitionEnd() {
			this.isTransition = true;
			if (this.isRelease) {
				this.ClickTransitionOut();
			}
		}
			
		private void SetEnabledButton(bool enabled) {
			if (enabled) {
				this.SetColorEnable();
			} else {
				this.SetColorDisable();
			}
		}
		
		private void SetColorEnable() {
			foreach (WidgetParams widget in this.childWidgets) {
				widget.widget.color = widget.baseColor;
			}
		}
		
		/// <summary>
		/// By default the current color is first stored as the base. Then r, g and b are multiplied
		/// by 0.454 and alpha is kept, so (1, 0.5, 0.2) becomes (0.454, 0.227, 0.0908).
		/// </summary>
		private void SetColorDisable(bool isUpdateBaseColor = true) {
			foreach (WidgetParams widget in this.childWidgets) {
				if (isUpdateBaseColor) {
					widget.baseColor = widget.widget.color;
				}
				Color changeColor = widget.baseColor;
				changeColor.r *= DisableColorRate;
				changeColor.g *= DisableColorRate;
				changeColor.b *= DisableColorRate;
				widget.widget.color = changeColor;
			}
		}
		
		/// <summary>
		/// Only events with an entry parsed from soundEventInfo post a sound.
		/// </summary>
		private void PlaySound(int eventMask) {
			if (this.soundEvents.ContainsKey(eventMask)) {
				SoundManager.Instance.PostEvent(this.soundEvents[eventMask]);
			}
		}

		/// <summary>
		/// Base colors are captured before dimming is applied, so SetColorEnable can restore the
		/// undimmed colors.
		/// </summary>
		private void Awake() {
			this.childWidgets = new List<WidgetParams>();
			UIWidget[] widgets = this.gameObject.GetComponentsInChildren<UIWidget>();
			foreach (UIWidget widget in widgets) {
				this.childWidgets.Add(new WidgetParams(widget, widget.color));
			}
			if (this.IsColorChangeEable) {
				this.SetEnabledButton(this.Enabled);
			}
			
			foreach (string info in this.soundEventInfo) {
				string[] infoSplit = info.Split(ButtonAction.SoundEventSplitKey);
				this.soundEvents.Add(int.Parse(infoSplit[0]), infoSplit[1]);
			}
		}

		/// <summary>
		/// Timers run before the deferred unlock, so a long press that sets isUnlock gives back its
		/// lock in the same Update.
		/// </summary>
		private void Update() {
			this.UpdateLongPressTime();
			this.UpdatePressInterval();
			
			if (this.isUnlock) {
				if (this.lockInfo != null) {
					this.lockInfo.Unlock(GetInstanceID());
					this.lockInfo = null;
				}
				this.isUnlock = false;
			}
		}
		
		/// <summary>
		/// Gives back any held lock when the component is disabled, as OnDestroy also does.
		/// </summary>
		private void OnDisable() {
			if (this.lockInfo != null) {
				this.lockInfo.Unlock(GetInstanceID());
				this.lockInfo = null;
			}
		}
		
		void OnDestroy() {
			if (this.lockInfo != null) {
				this.lockInfo.Unlock(GetInstanceID());
				this.lockInfo = null;
			}
		}
		
		/// <summary>
		/// Pairs a widget with the color SetColorEnable restores it to.
		/// </summary>
		private class WidgetParams {
			public UIWidget widget;
			public Color baseColor;
			
			public WidgetParams(UIWidget widget, Color color) {
				this.widget = widget;
				this.baseColor = color;
			}
		}
	}
}
