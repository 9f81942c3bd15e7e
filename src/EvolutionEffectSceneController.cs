/*
 * Shows the evolution effect as a modal scene. The static SceneLoadEvent caches the parameters
 * under the parameter type's name and marks the load ready. OnStart reads them back and hands the
 * models, model id, rarity and SceneClose to the EvolutionController, then allows fade-in.
 */
using Daughters;
using Jackpot;
using UnityEngine;
using Jalvezo.Common;

public class EvolutionEffectSceneController : ModalSceneController
{
    /// <summary>
    /// 演出のコントローラーをシーン上に持たせるためのフィールド
    /// これが無いとサーバー通信中にシーンが切り替わってロールバックが発生する
    /// シーン上へのアタッチを忘れないように
    /// </summary>
    [SerializeField]
    private EvolutionController evolutionController;

    /// <summary>
    /// 演出シーンパラメータ
    /// </summary>
    public class EvolutionEffectSceneParams : BaseSceneController.BaseParams
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentJob">進化前</param>
        /// <param name="nextJob">進化後</param>
        /// <param name="charaModelId">キャラモデルID</param>
        /// <param name="nextRarity">進化後のレアリティ</param>
        public EvolutionEffectSceneParams(GameObject parentJob,GameObject nextJob,int charaModelId, int nextRarity)
        {
            this.ParentJob = parentJob;
            this.NextJob = nextJob;
            this.CharaModelId = charaModelId;
            this.NextRarity = nextRarity;
        }

        /// <summary>
        /// 進化前
        /// </summary>
        public GameObject ParentJob { get; set; }

        /// <summary>
        /// 進化後
        /// </summary>
        public GameObject NextJob { get; set; }

        /// <summary>
        /// キャラモデルID
        /// </summary>
        public int CharaModelId { get; set; }

        /// <summary>
        /// 進化後のレアリティ
        /// </summary>
        public int NextRarity { get; set; }
    }

    /// <summary>
    /// The argument is expected to be EvolutionEffectSceneParams; the cast result is cached as is,
    /// even if it is null.
    /// </summary>
    public static void SceneLoadEvent(BaseSceneController.BaseParams args)
    {
        var sceneParams = args as EvolutionEffectSceneParams;
        // This key must match the one read in GetSceneParamsFromCache.
        Jackpot.ApplicationCache.Instance.Set(typeof(EvolutionEffectSceneParams).ToString(), sceneParams);
        SceneManager.IsReadyLoad = true;
    }

    public static EvolutionEffectSceneParams CreateParams(GameObject parentJob, GameObject nextJob, int modelId,int nextRarity)
    {
        return new EvolutionEffectSceneParams(parentJob, nextJob, modelId, nextRarity);
    }

    private EvolutionEffectSceneParams GetSceneParamsFromCache()
    {
        // Unlike the download scene, the entry is read without being removed, so it stays in
        // ApplicationCache after this scene starts.
        return ApplicationCache.Instance.Get<EvolutionEffectSceneParams>(typeof(EvolutionEffectSceneParams).ToString());
    }

    protected override void OnAwake()
    {
        IsShowHeader = false;
        IsShowFooter = false;
    }

    protected override void OnStart()
    {
        // The cached parameters are read in OnStart rather than OnAwake and used without a null
        // check, so SceneLoadEvent must have run first.
        var param = GetSceneParamsFromCache();
        // SceneClose is the finish callback, so the modal closes when
        // EvolutionController.OnFinished runs.
        this.evolutionController.Initialize(param.ParentJob, param.NextJob, param.CharaModelId, this.SceneClose, param.NextRarity);
        SceneManager.IsReadyFadeIn = true;
    }

    /// <summary>
    /// The override has an empty body and does not call the base, so escape input runs no escape
    /// handling for this scene.
    /// </summary>
    protected override void OnEscape()
    {
        
    }
}
