using System;
using UnityEngine;

/// <summary>
/// The movie shown on the first download (the tutorial's): LoadMovie readies it and runs the load
/// action, PlayMovie plays it full screen and, as it starts, the action that begins the download;
/// HasPlaying is true until it has ended or been skipped.
/// </summary>
public class DownloadMovieController : MonoBehaviour
{
    private static readonly string MoviePath = "Movies/download.mp4";

    private Action onLoad;

    private Action onStart;

    /// <summary>Whether the movie is playing.</summary>
    public bool HasPlaying { get; private set; }

    public void Init(Action onLoad, Action onStart)
    {
        this.onLoad = onLoad;
        this.onStart = onStart;
    }

    public void LoadMovie()
    {
        if (onLoad != null)
        {
            onLoad();
        }
    }

    public void PlayMovie()
    {
        HasPlaying = true;
        if (onStart != null)
        {
            onStart();
        }
        // The full screen player returns once the movie has ended or a tap has cancelled it.
        Handheld.PlayFullScreenMovie(MoviePath, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        HasPlaying = false;
    }

    public void SkipMovie()
    {
        HasPlaying = false;
    }
}
