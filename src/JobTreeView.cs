/*
 * Builds the job tree's node views and lays them out. Plant spawns the root node view, whose
 * Initialize returns the child views it creates, and marks tutorial target nodes. It stores the
 * root first and its children after it in NodeViews. CombineNode then moves nodes that share a job
 * id to their average position. A growing job's node is hidden during setup and revealed by
 * StartGrowEffect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Jackpot;
using Peldaria;
using Jalvezo.Common;

public class JobTreeView : MonoBehaviour
{
	private int growingJobId;

	public float Height
	{
		get { return RootView.Height; }
	}

	public float Width
	{
		get { return RootView.Width; }
	}

	public List<JobNodeView> NodeViews { get; private set; }

	private JobNodeView RootView
	{
		get
		{
			// The always-true predicate returns the first entry, which Plant makes the root.
			return NodeViews.FirstOrDefault(x => true);
		}
	}

	public void Initialize(JobTree tree, PersonCharacter chara, JobTreeViewModel treeVM, JobTreeCommand command, int growingJobId)
	{
		Plant(chara, tree, treeVM, command);
		CombineNode(tree);
		this.growingJobId = growingJobId;
		if (growingJobId != 0)
		{
			NodeViews.First(view => view.Job.master.id == growingJobId).Invisible();
		}
	}

	public void StartGrowEffect(Action callback)
	{
		if (growingJobId == 0)
		{
			return;
		}

		var nodeView = NodeViews.First(view => view.Job.master.id == growingJobId);
		nodeView.StartGrowEffect(callback);
		// Reset to 0 so later calls return early and the effect plays at most once.
		growingJobId = 0;
	}

	private void Plant(PersonCharacter chara, JobTree tree, JobTreeViewModel treeVM, JobTreeCommand command)
	{
		var node = tree.GetRootNode();
		var rootView = JobNodeView.Spawn();
		var childViews = rootView.Initialize(chara, node, null, tree, treeVM, command);
		var tutorialBorderIncentiveMaster = User.Instance.PersonInfo.TutorialBorderIncentiveMaster;
		if (childViews.Count > 0 && tutorialBorderIncentiveMaster != null)
		{
			foreach (var childView in childViews)
			{
				if (tutorialBorderIncentiveMaster.rarity4_job_m_id == childView.Job.JobModel.job_m_id)
				{
					TutorialHoleMarkerHelperFor3D.Marking(childView.gameObject, TutorialMarkerKey.Rarity3TreeNodeTarget);
				}
				
				if (tutorialBorderIncentiveMaster.rarity5_job_m_id == childView.Job.JobModel.job_m_id)
				{
					TutorialHoleMarkerHelperFor3D.Marking(childView.gameObject, TutorialMarkerKey.Rarity4TreeNodeTarget);
				}
			}
		}
		NodeViews = new List<JobNodeView> { rootView };
		NodeViews.AddRange(childViews);
		
		Jalvezo.Utils.Unity.AddChild(gameObject, rootView.gameObject);
	}

	private void CombineNode(JobTree tree)
	{
		var combineJobIds = tree.GetCombineJobIds();
		foreach (var jobId in combineJobIds)
		{
			var views = NodeViews.Where(view => view.Job.master.id == jobId);
			var position = new Vector3();
			foreach (var view in views)
			{
				position += view.transform.position;
			}
			// For example, two views at x = 0 and x = 4 both move to x = 2; auto-centering on
			// their parents is turned off before the move.
			position /= views.Count();
			foreach (var view in views)
			{
				view.Parent.DisableAutoCentering();
				view.transform.position = position;
			}
		}
	}
}
