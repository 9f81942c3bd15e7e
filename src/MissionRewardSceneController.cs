/*
 * Opens the mission reward modal for one bingo card. Callers build the parameter with CreateParams
 * and pass it to the scene load; SceneLoadEvent puts it in the application cache under a key made
 * from the SceneParams type name and marks the scene ready to load. OnStart reads it back and lets
 * the view build the list, and the scene may fade in only once the view's callback has run.
 */
using UnityEngine;
using Jackpot;
using Peldaria;
using Jalvezo.Common;

public class MissionRewardSceneController : ModalSceneController
{
    [SerializeField] private MissionRewardView view;

    /// <summary>
    /// Alwayes Set to Variable :SceneParamsCacheKey
    /// </summary>
    public class SceneParams : BaseSceneController.BaseParams
    {
        public SceneParams(MissionBingoCard card)
        {
            Card = card;
        }

        public MissionBingoCard Card
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// The key is the full type name of SceneParams, so SceneLoadEvent and OnStart share the same
    /// cache entry without a literal string.
    /// </summary>
    static readonly string SceneParamsCacheKey = typeof(SceneParams).ToString();

    /// <summary>
    /// Alwayes Set to Logic in SceneLoadEvent.
    /// </summary>
    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        // args must be a SceneParams; otherwise the as-cast yields null and null is cached for
        // OnStart to read.
        SceneParams param = args as SceneParams;
        ApplicationCache.Instance.Set<SceneParams>(SceneParamsCacheKey, param);

        SceneManager.IsReadyLoad = true;
    }

    public static SceneParams CreateParams(MissionBingoCard card)
    {
        return new SceneParams(card);
    }

    protected override void OnAwake()
    {
        IsShowHeader = false;
    }

    protected override void OnStart()
    {
        SceneParams param = ApplicationCache.Instance.Get<SceneParams>(SceneParamsCacheKey);
        view.Initialize(param.Card, () => { SceneManager.IsReadyFadeIn = true; });
    }
}
