/*
 * Runs the evolution effects on the tree and then passes the loaded models to the next-scene
 * action. A mask stays visible while an effect runs, and IsEffecting reports that. The link effect
 * focuses the camera on the first view of the target job and then plays the link effect on every
 * view of that job. The grow effect plays across the whole tree. Both finish in a coroutine that
 * waits for the target model, collects the previous models, calls the action and hides the mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Jalvezo.Common;
using Peldaria;

public class JobTreeEvolveEffectManager : MonoBehaviour
{
    [SerializeField]
    GameObject mask = null;

    JobTreeView treeView;
    JobTreeCameraController treeCamera;
    JobTreeModelViewManager modelViewManager;

    public bool IsEffecting { get { return mask.gameObject.activeSelf; } }

    public void Initialize(JobTreeView treeView, JobTreeCameraController treeCamera, JobTreeModelViewManager modelViewManager)
    {
        this.treeView = treeView;
        this.treeCamera = treeCamera;
        this.modelViewManager = modelViewManager;

        mask.SetActive(false);
    }

    public void StartLinkEffect(Job nextJob, IEnumerable<Job> prevJobs, System.Action<GameObject, List<GameObject>> evolveSceneAction)
    {
        // A job can appear in several node views; this lazy query is enumerated again by First, by
        // Count and by the foreach.
        var targetNodeViews = treeView.NodeViews.Where(view => view.Job.master.id == nextJob.master.id);
        mask.SetActive(true);
        treeCamera.FocusTween(targetNodeViews.First().transform.position, () =>
        {
            // The observer receives the view count and the coroutine start, and each view reports
            // completion through FinishAsyncProcess.
            var process = new AsyncProcessObserver(targetNodeViews.Count(), () => StartCoroutine(WaitEffectSceneRoutine(nextJob, prevJobs, evolveSceneAction)));
            foreach (var nodeView in targetNodeViews)
            {
                nodeView.StartLinkEffect(process.FinishAsyncProcess);
            }
        });
    }

    public void StartGrowEffect(Job nextJob, Job prevJob, System.Action<GameObject, List<GameObject>> evolveSceneAction)
    {
        mask.SetActive(true);
        treeView.StartGrowEffect(() => StartCoroutine(WaitEffectSceneRoutine(nextJob, new List<Job>{ prevJob }, evolveSceneAction)));
    }

    /// <summary>
    /// 演出シーンで表示する3Dオブジェクトのロードが終わるまで待つ。
    /// </summary>
    /// <returns>The next scene routine.</returns>
    IEnumerator WaitEffectSceneRoutine(Job nextJob, IEnumerable<Job> prevJobs, System.Action<GameObject, List<GameObject>> evolveSceneAction)
    {
        GameObject nextModel = null;
        // Polls once per frame until the model for the next job is non-null.
        while (nextModel == null)
        {
            nextModel = modelViewManager.ModelsByJobId[nextJob.master.id];
            yield return null;
        }
        var prevModels = modelViewManager.ModelsByJobId
                                   .Where(kvp => prevJobs.Any(job => job.master.id == kvp.Key))
                                   .Select(kvp => kvp.Value).ToList();

        evolveSceneAction(nextModel, prevModels);

        // Hiding the mask after the action keeps IsEffecting true through the scene transition
        // call.
        mask.SetActive(false);
    }
}
