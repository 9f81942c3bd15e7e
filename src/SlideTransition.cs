/*
 * Slides a GameObject's local position between two points over a set time and can fade an NGUI
 * UIRect's alpha alongside it. The end is reported through a callback or SendMessage. Attach adds
 * the component and presets fields. StartTransition records begin and target positions and sets
 * isStart. Update then advances currentTime, interpolates linearly or along a curve, and calls End
 * once the ratio reaches 1. End snaps to the target, clears isStart, notifies and can remove the
 * component. Category and soundEvent pick a sound posted when a run starts.
 */
using UnityEngine;
using System;
using Jalvezo.Common;

public class SlideTransition : MonoBehaviour
{
	public const float DefaultTransitionTime = 0.2f;
	public const float DefaultDelayTime = 0.080000006f;
	
	public enum TransitionType
	{
		None,
		Linear,
		Curve,
	}
	
	public enum TransitionDirection
	{
		Up,
		Down,
		Left,
		Right,
	}

	public enum TransitionDistance
	{
		/// <summary>
		/// The numeric value is the distance itself: StartTransition() casts it to int and passes
		/// it as local-space units, so _700 moves 700 units.
		/// </summary>
		_100 = 100,
		_200 = 200,
		_300 = 300,
		_400 = 400,
		_500 = 500,
		_600 = 600,
		_700 = 700,
		_800 = 800,
		_900 = 900,
		_1000 = 1000,
		_1100 = 1100,
		_1200 = 1200
	}

	[SerializeField]
    [HideInInspector]
    private TransitionType type = TransitionType.Curve;
    
    [SerializeField]
    [HideInInspector]
    private TransitionDirection direction = TransitionDirection.Right;

    [SerializeField]
    [HideInInspector]
    private TransitionDistance distance = TransitionDistance._700;
    
    [SerializeField]
    [HideInInspector]
    private bool isTransitionAlpha = true;
    
    [SerializeField]
    [HideInInspector]
    private bool isAutoDestroy = false;
    
    [SerializeField]
    [HideInInspector]
    private bool isStartWithAwake = false;

	[SerializeField]
    [HideInInspector]
    private bool isTransitionToCurrent = true;

	[SerializeField]
    [HideInInspector]
    private float transitionTime = DefaultTransitionTime;
	
	[SerializeField]
    [HideInInspector]
    private UIRect nguiComponent = default(UIRect);
	
	[SerializeField]
    [HideInInspector]
    private float delayTime = 0.0f;

    [SerializeField]
    [HideInInspector]
    private MonoBehaviour behaviour = null;
    
    [SerializeField]
    [HideInInspector]
    private string endEventName = string.Empty;

    [SerializeField]
    [HideInInspector]
    private bool isEnableSound = false;
    
    [SerializeField]
    [HideInInspector]
    private string soundEvent = string.Empty;
    
    [HideInInspector]
    [SerializeField]
    private string category;
    
    /// <summary>
    /// Set while a slide is running. StartTransitionA ignores new requests while it is set, and
    /// StopTransition does nothing while it is clear.
    /// </summary>
    private bool isStart = false;
    
    private Vector3 beginPosition = default(Vector3);
    
    private Vector3 targetPosition = default(Vector3);
    
    /// <summary>
    /// Accumulates from zero and includes the delay, which Update subtracts before computing the
    /// ratio.
    /// </summary>
    private float currentTime = 0.0f;
    
    /// <summary>
    /// Takes priority over behaviour and endEventName in End. It can only be set through Attach.
    /// </summary>
    private Action endTransitionEvent = null;

    public TransitionType Type
    {
        get { return this.type; }
        set { this.type = value; }
    }
    
    public TransitionDirection Direction
    {
        get { return this.direction; }
        set { this.direction = value; }
    }

    public TransitionDistance Distance
    {
        get { return this.distance; }
        set { this.distance = value; }
    }
    
    public bool IsTransitionAlpha
    {
        get { return this.isTransitionAlpha; }
        set { this.isTransitionAlpha = value; }
    }

    public bool IsAutoDestroy
    { 
        get { return this.isAutoDestroy; }
        set { this.isAutoDestroy = value; }
    }
    
    public bool IsStartWithAwake
    {
        get { return this.isStartWithAwake; }
        set { this.isStartWithAwake = value; }
    }

    public bool IsTransitionToCurrent
	{
		get { return this.isTransitionToCurrent; }
		set { this.isTransitionToCurrent = value;}
	}
	
	public float TransitionTime
	{
		get { return this.transitionTime; }
		set { this.transitionTime = value; }
	}
	
	public UIRect NguiComponent
	{
		get { return this.nguiComponent; }
		set { this.nguiComponent = value; }
	}
	
	public float DelayTime
	{
		get { return this.delayTime; }
		set { this.delayTime = value; }
    }

    public string EndEventName
    {
        get { return endEventName; }
        set { endEventName = value;}
    }

    public MonoBehaviour Behaviour
    {
        get { return this.behaviour; }
        set { behaviour = value; }
    }
    
    public bool IsEnableSound
    {
        get { return isEnableSound; }
        set { isEnableSound = value;}
    }
    
    public string SoundEvent
    {
        get { return soundEvent; }
        set { soundEvent = value;}
    }

    /// <summary>
    /// <para>設定可能カテゴリ</para>
    /// <list type="bullet">
    /// <item><description>Battel</description></item>
    /// <item><description>Combined</description></item>
	/// <item><description>Common</description></item>
	/// <item><description>CommonUI</description></item>
    /// <item><description>Event</description></item>
    /// <item><description>Home</description></item>
	/// <item><description>Job</description></item>
	/// <item><description>Political</description></item>
	/// <item><description>Quest</description></item>
	/// <item><description>QuestResult</description></item>
	/// <item><description>Skill</description></item>
	/// <item><description>Title</description></item>
	/// <item><description>World</description></item>
    /// </list>
    /// </summary>
    public Type Category
    {
        get
        {
            // An empty category falls back to the Common nested type. GetNestedType returns null
            // when the stored name matches no nested type of SoundEvents.Se.
            if(string.IsNullOrEmpty(this.category))
            {
                this.category = typeof(SoundEvents.Se.Common).Name;
            }
            return typeof(SoundEvents.Se).GetNestedType(this.category);
        }
        set
        {
            // Switching category clears the chosen sound event, since an event name belongs to one
            // category; a category that is still null counts as a different one.
            if(!value.Name.Equals(this.category))
            {
                this.soundEvent = string.Empty;
            }
            this.category = value.Name;
        }
    }

	/// <summary>
	/// AddComponent runs Awake at once, before the fields below are assigned. Unless the component
	/// is started with isStartWithAwake, the caller must call StartTransition afterwards.
	/// </summary>
	public static SlideTransition Attach(GameObject target, Action endEvent = null)
	{
		var transition = target.AddComponent<SlideTransition>();
		transition.endTransitionEvent = endEvent;
		return transition;
	}
	
	public static SlideTransition Attach(GameObject target, float transitionTime, float delayTime = 0.0f, Action endEvent = null)
	{
		var transition = target.AddComponent<SlideTransition>();
		transition.transitionTime = transitionTime;
		transition.delayTime = delayTime;
		transition.endTransitionEvent = endEvent;
		return transition;
	}
	
	public static SlideTransition Attach(GameObject target, TransitionDirection direction, Action endEvent = null)
	{
		var transition = target.AddComponent<SlideTransition>();
		transition.direction = direction;
		transition.endTransitionEvent = endEvent;
		return transition;
	}

	public static SlideTransition Attach(GameObject target, TransitionDirection direction, TransitionDistance distance, Action endEvent = null)
	{
		var transition = target.AddComponent<SlideTransition>();
		transition.direction = direction;
		transition.distance = distance;
		transition.endTransitionEvent = endEvent;
		return transition;
	}
	
	public static SlideTransition Attach(GameObject target, TransitionDirection direction, TransitionDistance distance, float transitionTime, float delayTime = 0.0f, Action endEvent = null)
	{
		var transition = target.AddComponent<SlideTransition>();
		transition.direction = direction;
		transition.distance = distance;
		transition.transitionTime = transitionTime;
		transition.delayTime = delayTime;
		transition.endTransitionEvent = endEvent;
		return transition;
	}
	
	public static SlideTransition Attach(GameObject target, TransitionType type, TransitionDirection direction, TransitionDistance distance, float transitionTime, float delayTime = 0.0f, Action endEvent = null)
	{
		var transition = target.AddComponent<SlideTransition>();
		transition.type = type;
		transition.direction = direction;
		transition.distance = distance;
		transition.transitionTime = transitionTime;
		transition.delayTime = delayTime;
		transition.endTransitionEvent = endEvent;
		return transition;
	}
	
	public void DisableAlphaTransition()
	{
		isTransitionAlpha = false;
	}
	
	public void EnableAutoDestroy()
	{
		isAutoDestroy = true;
	}
	
	public void StartTransition()
	{
		StartTransitionA((int)distance);
	}
	
	/// <summary>
	/// The direction argument is stored, so later calls without a direction keep using it.
	/// </summary>
	public void StartTransition(TransitionDirection direction, float distance)
	{
		this.direction = direction;
		this.StartTransition(distance);
	}
	
	public void StartTransition(float distance)
	{
		StartTransitionA(distance);
	}
	
	public void StartTransition(TransitionDirection direction)
	{
		this.direction = direction;
		StartTransition();
	}
	
	public void StopTransition()
	{
		if(!this.isStart)
		{
			return;
		}
		
		this.End();
	}
	
	/// <summary>
	/// A request made while a slide is running is dropped rather than restarting it.
	/// </summary>
	void StartTransitionA(float distance)
	{
		if(isStart)
		{
			return;
		}
		
		currentTime = 0.0f;
		targetPosition = transform.localPosition;
		beginPosition = transform.localPosition;
		
		// When moving to the current position, the current position becomes the target and the
		// start is offset. For example, with x = 0, Right and 700, the object starts at x = 700
		// and slides back to 0. Otherwise it starts where it is and moves 700 units away.
		if(isTransitionToCurrent)
		{
			switch(direction)
			{
			case TransitionDirection.Up:
				beginPosition.y += distance;
				break;
				
			case TransitionDirection.Down:
				beginPosition.y -= distance;
				break;
				
			case TransitionDirection.Left:
				beginPosition.x -= distance;
				break;
				
			case TransitionDirection.Right:
				beginPosition.x += distance;
				break;
			}
		}
		else
		{
			switch(direction)
			{
			case TransitionDirection.Up:
				targetPosition.y += distance;
				break;
				
			case TransitionDirection.Down:
				targetPosition.y -= distance;
				break;
				
			case TransitionDirection.Left:
				targetPosition.x -= distance;			
				break;
				
			case TransitionDirection.Right:
				targetPosition.x += distance;
				break;
			}
		}
		
		// Jumps to the start immediately so the object is not drawn at its old position before the
		// first Update.
		transform.localPosition = beginPosition;
		
		// The UIRect is looked up only when none is assigned. A sliding-in object starts fully
		// transparent. An assigned component gets no alpha here; it first gets one in Update.
		if(nguiComponent == null && isTransitionAlpha)
		{
			nguiComponent = GetComponent<UIRect>();
			if(nguiComponent != null)
			{
				nguiComponent.alpha = isTransitionToCurrent ? 0.0f : 1.0f;
			}
		}
		
		isStart = true;

        if (isEnableSound && string.IsNullOrEmpty(soundEvent) == false)
        {
            SoundManager.Instance.PostEvent(soundEvent);
        }
	}
	
	void UpdateLinear(float ratio)
	{
		// Plain linear interpolation: at ratio 0.25 the object is a quarter of the way from
		// beginPosition to targetPosition.
		transform.localPosition = beginPosition * (1 - ratio) + targetPosition * ratio;
		
		if(nguiComponent != null && isTransitionAlpha)
		{
			nguiComponent.alpha = isTransitionToCurrent ? ratio : 1.0f - ratio;
		}
	}
	
	void UpdateCurve(float ratio)
	{
		// Ease-out: curveRatio = 1 − (ratio − 1)². At ratio 0.5, t = −0.5 and curveRatio = 0.75,
		// so three quarters of the distance is covered in half the time.
		float t = ratio - 1;
		float curveRatio = -t * t + 1;
		
		transform.localPosition = beginPosition * (1 - curveRatio) + targetPosition * curveRatio;
		
		if(nguiComponent != null && isTransitionAlpha)
		{
			nguiComponent.alpha = isTransitionToCurrent ? curveRatio : 1.0f - curveRatio;
		}
	}
	
	/// <summary>
	/// Final pose: exact target position, and alpha 1 when sliding in or 0 when sliding out.
	/// </summary>
	void End()
	{
		transform.localPosition = targetPosition;
		
		if(nguiComponent != null && isTransitionAlpha)
		{
			nguiComponent.alpha = isTransitionToCurrent ? 1.0f : 0.0f;
		}
		
		// Cleared before the notification so an end callback can start a new slide on this
		// component.
		isStart = false;
		
        if (endTransitionEvent != null)
        {
            endTransitionEvent();
        }
        else if (behaviour != null)
        {
            behaviour.SendMessage(endEventName);
        }
		
		if(isAutoDestroy)
		{
			// Destroy(this) removes only this component, not the GameObject.
			Destroy(this);
		}
	}
	
	void Awake()
	{
		if(isStartWithAwake)
		{
			StartTransition();
		}
	}
	
	void Update()
	{
		if(isStart)
		{
			currentTime += Time.deltaTime;
			
			// The delay is taken off first. With the default transitionTime of 0.2 and a delayTime
			// of 0.08, at currentTime 0.18 the ratio is (0.18 − 0.08) / 0.2 = 0.5.
			float timeRatio = currentTime - delayTime;
			if(timeRatio < 0)
			{
				timeRatio = 0;
			}
			
			timeRatio = timeRatio / transitionTime;
			
			if(timeRatio >= 1.0f)
			{
				End();
				return;
			}
			
			// With TransitionType.None, no step runs, so the object waits at beginPosition until
			// End jumps it to the target.
			switch(type)
			{
			case TransitionType.Linear:
				UpdateLinear(timeRatio);
				break;
			
			case TransitionType.Curve:
				UpdateCurve(timeRatio);
				break;
			}
		}
	}
}
