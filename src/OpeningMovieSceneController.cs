/*
 * Plays the opening movie full screen when the scene wakes. On start, a coroutine waits for any
 * fade to finish and then moves to the title scene.
 */
using UnityEngine;

using Jalvezo.Common;

using System.Collections;

public class OpeningMovieSceneController : BaseSceneController
{
    private static readonly string MoviePath = "Movies/PZLN_OP_15mb.mp4";

    /// <summary>
    /// Input cancels the movie; the movie is scaled to fit the screen with its aspect ratio kept.
    /// </summary>
    private static readonly FullScreenMovieControlMode MovieMode = FullScreenMovieControlMode.CancelOnInput;

    private IEnumerator WaitGotoTitle()
    {
        // Checked once per frame; the scene change happens on the first frame with no fade
        // running.
        while (FadeManager.Instance.IsFade)
        {
            yield return null;
        }
        SceneManager.GotoScene(SceneName.Title, null, false);
    }

    protected override void OnAwake()
    {
        Handheld.PlayFullScreenMovie(MoviePath, Color.black, MovieMode, FullScreenMovieScalingMode.AspectFit);
    }

    protected override void OnStart()
    {
        StartCoroutine(WaitGotoTitle());
    }
}
