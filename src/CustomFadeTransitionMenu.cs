/*
 * Fades out while the menu scenes from loadAction load with activation blocked, then activates
 * them once the screen is covered. Begin starts LoadScene, which calls loadAction and blocks
 * activation of each operation. Hold waits for holdTime, for each operation to reach
 * AsyncLoadStateBorder and for FadeManager to allow loading. It then allows activation, calls
 * SceneManager.AddMenuSet and enters Wait, so the inherited WaitFadeIn decides when FadeIn starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomFadeTransitionMenu : CustomFadeTransition
{
    private List<AsyncOperation> operations;
    
    public override void Begin()
    {
        state = State.FadeOut;
        // LoadScene runs up to its first yield inside this call, so operations is filled before
        // the first Update. SetAction must come first.
        StartCoroutine(LoadScene());
    }

    protected override void FadeOut()
    {
        time += Time.deltaTime;
        // Fade-out only raises alpha here; the load began in Begin, not at the end of fade-out.
        fadeColor.a = time / fadeOutTime;
        
        if (time >= fadeOutTime)
        {
            SceneBroadcastEndFadeOut();
            fadeColor.a = 1f;
            state = State.Hold;
            time = 0f;
        }
        
        UpdateFadeTexture();
    }

    protected override void Hold()
    {
        time += Time.deltaTime;
        
        if (time >= holdTime && IsEndLoadAsync() && FadeManager.Instance.IsReadyLoad)
        {
            ChangeScene();
            // Runs in the same frame that activation is allowed.
            SceneManager.AddMenuSet();
            // Unlike the async variant, this goes to Wait, so FadeIn starts only after
            // FadeManager.Instance.IsReadyFadeIn and the TimeManager delay.
            state = State.Wait;
            time = 0f;
        }
    }

    protected override void OnDisabled()
    {
        // Does not call the base hook, so FadeManager.Instance.DisableFade is skipped on disable.
        StopCoroutine("LoadScene");
    }

    private void InitLoadAsync()
    {
        foreach(var ope in operations)
        {
            if (ope == null)
            {
                continue;
            }

            ope.allowSceneActivation = false;
        }
    }

    private bool IsEndLoadAsync()
    {
        foreach (var ope in operations)
        {
            if (ope == null)
            {
                continue;
            }

            // An empty list or one with only null entries passes this check at once.
            if (ope.progress < AsyncLoadStateBorder)
            {
                return false;
            }
        }
        return true;
    }
    

    /// <summary>
    /// No TimeManager.ForceRelease here, unlike CustomFadeTransitionAsync.ChangeScene.
    /// </summary>
    private void ChangeScene()
    {
        foreach (var ope in operations)
        {
            if (ope == null)
            {
                continue;
            }

            ope.allowSceneActivation = true;
        }
    }
    
    private bool IsEnd()
    {
        foreach (var ope in operations)
        {
            if (ope == null)
            {
                continue;
            }

            if (ope.isDone == false)
            {
                return false;
            }
        }
        return true;
    }

    private IEnumerator LoadScene()
    {
        this.operations = this.loadAction();
        this.InitLoadAsync();
        this.IsLoadScene = true;

        // isDone stays false until activation is allowed, so this keeps yielding at least until
        // Hold calls ChangeScene.
        while (!this.IsEnd())
        {
            yield return 0;
        }
    }
}
