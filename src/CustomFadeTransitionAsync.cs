/*
 * Fades out while the scenes returned by loadAction load in the background, and activates them
 * only after the screen is covered. Begin starts the LoadScene coroutine, which calls loadAction,
 * blocks activation of each returned AsyncOperation and sets IsLoadScene. Hold then waits for
 * holdTime, for every operation to reach AsyncLoadStateBorder and for FadeManager to allow
 * loading. After that, ChangeScene allows activation and the fade goes straight to FadeIn, without
 * the Wait state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomFadeTransitionAsync : CustomFadeTransition
{
    private List<AsyncOperation> operations;
    
    public override void Begin()
    {
        state = State.FadeOut;
        // StartCoroutine runs LoadScene up to its first yield at once, so operations is set before
        // any FadeOut or Hold frame. loadAction must be set before Begin.
        StartCoroutine(LoadScene());
    }

    protected override void FadeOut()
    {
        time += Time.deltaTime;
        // Unlike the parent, the end of fade-out never runs loadAction; the load already started
        // in Begin.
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
        
        // Null entries and an empty list count as finished in IsEndLoadAsync.
        if (time >= holdTime && IsEndLoadAsync() && FadeManager.Instance.IsReadyLoad)
        {
            ChangeScene();
            state = State.FadeIn;
            time = 0f;
        }
    }

    protected override void OnDisabled()
    {
        // Replaces the base hook without calling it, so FadeManager.Instance.DisableFade is not
        // invoked here.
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

            // With activation off, an operation's progress stops at 0.9. That is why
            // IsEndLoadAsync compares against AsyncLoadStateBorder instead of waiting for isDone.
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

            if (ope.progress < AsyncLoadStateBorder)
            {
                return false;
            }
        }
        return true;
    }
    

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
        TimeManager.Instance.ForceRelease();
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
        operations = loadAction();
        InitLoadAsync();

        // IsLoadScene is set as soon as the loads start, not when they finish.
        this.IsLoadScene = true;

        // Polls once per frame until every non-null operation is done. With activation blocked,
        // isDone stays false, so this loop outlasts ChangeScene.
        while (IsEnd() == false)
        {
            yield return 0;
        }
    }
}
