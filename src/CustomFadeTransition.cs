/*
 * Drives a fade overlay texture from the base fade state machine and holds each scene load until
 * FadeManager allows it. FadeOut and Hold run the load action only once
 * FadeManager.Instance.IsReadyLoad is true, then move to Wait. In Wait, WaitFadeIn schedules the
 * switch to FadeIn through TimeManager once IsReadyFadeIn holds. Every alpha change reaches
 * overlayTexture through UpdateFadeTexture, which keeps alpha at 0.001 or above.
 */
using UnityEngine;

public class CustomFadeTransition :FadeTransitionManager
{
    [SerializeField]
    protected UITexture overlayTexture;

    /// <summary>
    /// Same signature as the base SetColor, so it hides rather than overrides it: only calls made
    /// through this type or a subclass also refresh the texture.
    /// </summary>
    public void SetColor(float r, float g, float b)
    {
        this.fadeColor.r = r;
        this.fadeColor.g = g;
        this.fadeColor.b = b;
        this.UpdateFadeTexture();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Pushes the initial transparent color, clamped to 0.001, to the texture as soon as the
        // object wakes.
        this.UpdateFadeTexture();
    }
    
    /// <summary>
    /// Left empty, so nothing runs at Start.
    /// </summary>
    protected override void OnStart()
    {
    }


    protected override void OnDisabled()
    {
        base.OnDisabled();
    }

    protected override void FadeOut()
    {
        time += Time.deltaTime;
        // Alpha rises linearly: with fadeOutTime 0.5 and time 0.25 it is 0.5. A zero fadeOutTime
        // finishes on the first frame, because alpha is set to 1 below before it reaches the
        // texture.
        fadeColor.a = time / fadeOutTime;
        
        if (time >= fadeOutTime)
        {
            SceneBroadcastEndFadeOut();
            fadeColor.a = 1f;
            // If loading is not yet allowed, the state goes to Hold whatever holdTime is, and Hold
            // runs the load action later.
            if (FadeManager.Instance.IsReadyLoad)
            {
                if (loadAction != null)
                {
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
                    state = State.Wait;
                }
            }
            else
            {
                state = State.Hold;
            }
            time = 0f;
        }
        
        UpdateFadeTexture();
    }

    protected override void Hold()
    {
        time += Time.deltaTime;
        
        if (time >= holdTime && FadeManager.Instance.IsReadyLoad)
        {
            if (loadAction != null)
            {
                loadAction();
                loadAction = null;
                this.IsLoadScene = true;
            }
            
            state = State.Wait;
            time = 0f;
        }
    }

    protected override void FadeIn()
    {
        base.FadeIn();
        UpdateFadeTexture();
    }

    protected override void WaitFadeIn()
    {
        if (FadeManager.Instance.IsReadyFadeIn)
        {
            // WaitFadeIn keeps running every frame while in Wait, and the state changes only when
            // this TimeManager callback fires.
            TimeManager.Instance.Add(2, () => 
            {
                state = State.FadeIn;
            });
        }
    }

    protected void UpdateFadeTexture()
    {
        // The clamped value is written back into fadeColor, so even the 0 that the base FadeIn
        // sets at the end reaches the texture as 0.001.
        if (fadeColor.a < 0.001f)
        {
            fadeColor.a = 0.001f;
        }
        
        overlayTexture.color = fadeColor;
    }
}
