/*
 * A node of the job tree that ties together a thumbnail, an edge to its parent and a guide
 * container holding its children. Initialize builds the whole subtree depth-first. It finds the
 * job on the character, sets up the three parts, then spawns a view for each next-layer node
 * listing this job as a parent, and returns every descendant. Link playback tweens the edge and
 * then plays the thumbnail's link effect. Grow playback tweens the edge, plays a grow prefab and
 * then the thumbnail's grow effect, then grows the children, and calls back once all of them
 * finish.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Jalvezo.Common;
using Peldaria;

public class JobNodeView : MonoBehaviour, ITouchUpReceiver
{
    const string PrefabPath = "Default/Prefabs/UI/JobTree/Node";
    const string GrowEffectPrefabPath = "Default/Effects/Prefabs/Home/JobTree/2040101190/2040101190";

    [SerializeField]
    JobNodeThumbnailView thumbnail = null;
    [SerializeField]
    JobNodeEdgeView edgeView = null;
    [SerializeField]
    JobNodeGuideController guideContainer = null;
    [SerializeField]
    GameObject growEffectContainer = null;

    JobTreeCommand command;
    int maxTreeLayer;

    public static JobNodeView Spawn()
    {
        return Jalvezo.Utils.Unity.LoadPrefab(PrefabPath).GetComponent<JobNodeView>();
    }

    /// <summary>
    /// The job's rarity is its row, so each rarity is one layer of the tree.
    /// </summary>
    public int TreeLayer { get { return Job.master.rarity; } }
    /// <summary>
    /// This is the guide container's local y times the number of layers below this node; with y
    /// 200, MaxLayer 5 and layer 3 it gives 400.
    /// </summary>
    public float Height { get { return guideContainer.transform.localPosition.y * (maxTreeLayer - TreeLayer); } }
    public float Width { get { return guideContainer.Width; } }
    public Job Job { get { return thumbnail.Job; } }

    public JobNodeView Parent { get; private set; }

    public List<JobNodeView> Initialize(PersonCharacter chara, JobNode thisNode, JobNodeView parentView, JobTree tree, JobTreeViewModel treeVM, JobTreeCommand command)
    {
        Parent = parentView;
        this.command = command;

        var job = chara.jobs.Find(j => j.master.id == thisNode.JobId);

        maxTreeLayer = tree.MaxLayer;
        InitView(chara, job, parentView, treeVM, command);

        return GrowChildNode(chara, tree, treeVM);
    }

    public void Invisible()
    {
        foreach (var node in guideContainer.Childs)
        {
            node.Invisible();
        }

        thumbnail.gameObject.SetActive(false);
        edgeView.gameObject.SetActive(false);
        guideContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turning the guide component off stops its per-frame Update, so the children keep their
    /// current positions.
    /// </summary>
    public void DisableAutoCentering()
    {
        guideContainer.enabled = false;
    }

    public void StartLinkEffect(System.Action callback)
    {
        edgeView.gameObject.SetActive(true);
        edgeView.TweenLink(() =>
        {
            // ノード自身のエフェクト再生
            thumbnail.StartLinkEffect(callback);
        });
    }

    public void StartGrowEffect(System.Action callback)
    {
        edgeView.gameObject.SetActive(true);
        edgeView.TweenGrow(() =>
        {
            EffectManager.Instance.Play(GrowEffectPrefabPath, growEffectContainer,
                () => thumbnail.StartGrowEffect(() => StartChildGrowEffect(callback)),
                true
            );
        });
    }

    public void OnTouchUp(Gesture gesture)
    {
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayYes);
        command.UpdateSelectJob(Job.master.id);

        var marker = GetComponent<TutorialHoleMarkerHelperFor3D>();
        if (marker != null)
        {
            marker.OnClickHole();
        }
    }

    void InitView(PersonCharacter chara, Job job, JobNodeView parentView, JobTreeViewModel treeVM, JobTreeCommand treeCommand)
    {
        thumbnail.Initialize(chara, job, treeVM, treeCommand);
        edgeView.Initialize(parentView, this, treeVM);
        guideContainer.Initialize(this);
    }

    List<JobNodeView> GrowChildNode(PersonCharacter chara, JobTree tree, JobTreeViewModel treeVM)
    {
        var childs = new List<JobNodeView>();
        var childLayer = TreeLayer + 1;
        // Recursion stops at the tree's deepest layer.
        if (childLayer > tree.MaxLayer)
        {
            // all node built.
            return childs;
        }
        // A node with several parent ids is spawned under every matching parent, so one job can
        // have several views.
        var nodes = tree.GetNodes(childLayer).Where(child => child.ParentJobIds.Any(id => id == Job.master.id));

        foreach (var node in nodes)
        {
            var childView = Spawn();
            var lowerChilds = childView.Initialize(chara, node, this, tree, treeVM, command);
            childs.Add(childView);
            // The list is in pre-order: each child is followed by all of its descendants.
            childs.AddRange(lowerChilds);
            guideContainer.AddChild(childView);
        }

        return childs;
    }

    void StartChildGrowEffect(System.Action callback)
    {
        var onFinishCount = 0;

        guideContainer.gameObject.SetActive(true);

        // A leaf calls back at once, so the grow chain still finishes at the bottom of the tree.
        if (!guideContainer.Childs.Any())
        {
            callback();
            return;
        }

        foreach (var child in guideContainer.Childs)
        {
            child.StartGrowEffect(() =>
            {
                // The counter is shared by all child callbacks, so the caller's callback runs
                // once, when the last child reports.
                if (++onFinishCount == guideContainer.Childs.Count)
                {
                    callback();
                }
            });
        }
    }
}
