/*
 * Runs a full-screen fade as a per-frame state machine and triggers a scene load while the screen
 * is covered. Unity's Awake, Start, Update and OnDisable forward to virtual On* hooks, and
 * OnUpdate calls the handler for the current state. Begin enters FadeOut; the end of fade-out
 * broadcasts to every BaseSceneController and runs loadAction. Hold optionally waits, then FadeIn
 * lowers alpha, broadcasts the end of the fade and destroys the object. Callers set loadAction,
 * times and color before Begin, and time is one counter shared by all states, reset at each
 * switch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FadeTransitionManager :MonoBehaviour
{
    protected enum State
    {
        None,
        FadeOut,
        Hold,
        FadeIn,
        /// <summary>
        /// Wait does nothing in this class, because WaitFadeIn stays empty unless a subclass
        /// overrides it.
        /// </summary>
        Wait,
    }

    public const float DefaultFadeOutTime = 0.5f;
    public const float DefaultFadeInTime = 0.5f;

    public bool IsLoadScene { get; protected set; }

    protected State state;
    protected float fadeOutTime;
    protected float fadeInTime;
    protected float holdTime;
    /// <summary>
    /// Returns the started AsyncOperations; this class ignores the returned list.
    /// </summary>
    protected Func<List<AsyncOperation>> loadAction;
    protected float time;
    /// <summary>
    /// Only alpha is animated here, and nothing in this class draws the color.
    /// </summary>
    protected Color fadeColor;
    protected readonly Rect ScreenRect = new Rect(0, 0, Screen.width, Screen.height);
    /// <summary>
    /// Unity holds AsyncOperation.progress at 0.9 while allowSceneActivation is false; subclasses
    /// compare progress against this value.
    /// </summary>
    protected static float AsyncLoadStateBorder = 0.9f;

    public void SetAction(Func<List<AsyncOperation>> loadAction)
    {
        this.loadAction = loadAction;
    }

    /// <summary>
    /// フェードの時間を設定
    /// </summary>
    /// <param name="fadeOutTime">フェードアウト時間</param>
    /// <param name="fadeInTime">フェードイン時間</param>
    /// <param name="holdTime">フェードが完全に完了した状態の待機時間</param>
    public void SetFadeTime(float fadeOutTime = DefaultFadeOutTime, float fadeInTime = DefaultFadeInTime, float holdTime = 0)
    {
        this.fadeOutTime = fadeOutTime;
        this.fadeInTime = fadeInTime;
        // holdTime 0, the default, skips Hold and goes straight from FadeOut to FadeIn.
        this.holdTime = holdTime;
    }

    /// <summary>
    /// フェード色を設定
    /// </summary>
    /// <param name="r"></param>
    /// <param name="g"></param>
    /// <param name="b"></param>
    public void SetColor(float r, float g, float b)
    {
        this.fadeColor.r = r;
        this.fadeColor.g = g;
        // Alpha is left unchanged, so this can be called mid-fade.
        this.fadeColor.b = b;
    }

    public virtual void Begin()
    {
        // time is not reset here; it is 0 after OnAwake and after each state switch.
        state = State.FadeOut;
    }

    /// <summary>
    /// Endフェードが入ったイベントを削除する
    /// </summary>
    public void DeleteLoadAction()
    {
        loadAction = null;
    }
    
    /// <summary>
    /// Endフェードが入ったイベントを上書きする
    /// </summary>
    public void OverwriteLoadAction(Func<List<AsyncOperation>> loadAction)
    {
        // Same effect as SetAction.
        this.loadAction = loadAction;
    }
    
    protected virtual void OnAwake()
    {
        state = State.None;
        loadAction = null;
        time = 0f;
        fadeColor = new Color(0, 0, 0, 0);
        IsLoadScene = false;
        // The fade object survives the scene load it triggers and removes itself at the end of
        // FadeIn.
        DontDestroyOnLoad(this.gameObject);
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnUpdate()
    {
        switch(state)
        {
        case State.FadeOut:
            FadeOut();
            break;
        case State.Hold:
            Hold();
            break;
        case State.FadeIn:
            FadeIn();
            break;
        case State.Wait:
            WaitFadeIn();
            break;
        default:
            break;
        }
    }

    protected virtual void OnDisabled()
    {
        // Runs whenever this component is disabled, including when the object is destroyed.
        FadeManager.Instance.DisableFade();
    }

    protected virtual void FadeOut()
    {
        time += Time.deltaTime;
        fadeColor.a = time / fadeOutTime;
        
        if (time >= fadeOutTime)
        {
            SceneBroadcastEndFadeOut();
            fadeColor.a = 1f;
            
            if (loadAction != null)
            {
                // Runs at most once per Begin, because the action is cleared right after.
                loadAction();
                loadAction = null;
                this.IsLoadScene = true;
            }

            if (holdTime > 0)
            {
                state = State.Hold;
            }
            else
            {
                state = State.FadeIn;
            }
            time = 0f;
        }
    }

    protected virtual void Hold()
    {
        time += Time.deltaTime;
        
        if (time >= holdTime)
        {
            state = State.FadeIn;
            time = 0f;
        }
    }

    protected virtual void FadeIn()
    {
        time += Time.deltaTime;
        // Example: fadeInTime 0.5 and time 0.1 give alpha 0.8.
        fadeColor.a = 1f - (time / fadeInTime);
        
        if (time >= fadeInTime)
        {
            fadeColor.a = 0f;
            state = State.None;
            time = 0f;

            // The broadcast happens before Destroy, which takes effect at the end of the frame.
            SceneBroadCastEndFade();

            Destroy(this.gameObject);
        }
    }

    protected virtual void WaitFadeIn()
    {
    }

    protected void SceneBroadcastEndFadeOut()
    {
        // FindObjectsOfType finds only active objects, and each receives the message by method
        // name through SendMessage.
        var controllers = UnityEngine.Object.FindObjectsOfType<BaseSceneController>();
        foreach (var controller in controllers)
        {
            controller.SendMessage(BaseSceneController.CallbackEndFadeOut);
        }
    }

    protected void SceneBroadCastEndFade()
    {
        var controllers = UnityEngine.Object.FindObjectsOfType<BaseSceneController>();
        foreach (var controller in controllers)
        {
            controller.SendMessage(BaseSceneController.CallbackEndFade);
        }
    }

    // ----

    void Awake()
    {
        this.OnAwake();
    }

    void Start()
    {
        this.OnStart();
    }

    void Update()
    {
        this.OnUpdate();
    }

    void OnDisable()
    {
        this.OnDisabled();
    }
}
