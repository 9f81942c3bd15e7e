/*
 * Displays one selected job on the 3D stage: its name, frame, rarity stars, aura, master bonus
 * balloon and character model. Spawn loads it from a prefab. It is then given a job-id-to-model
 * dictionary that JobTreeModelViewManager owns and fills asynchronously. UpdateView records the
 * job id and parents that job's model under modelContainer. Before each update the manager moves
 * the models back out and clears the stage.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using System.Collections.Generic;
using UnityEngine;

public class JobTreeModelView : MonoBehaviour
{
	[SerializeField]
	private MasterBonusBallonView masterBonusBalloon;

	[SerializeField]
	private UILabel jobName;

	[SerializeField]
	private GameObject normalFrame;

	[SerializeField]
	private GameObject masterBonusFrame;

	[SerializeField]
	private UIGrid rarityGrid;

	[SerializeField]
	private GameObject titleContainer;

	[SerializeField]
	private Transform modelContainer;

	[SerializeField]
	private GameObject aura;

	private Dictionary<int, GameObject> modelsByJobId;

	private int jobId;

	private const string PrefabPath = "Default/Prefabs/UI/JobTree/ModelView";

	public static JobTreeModelView Spawn()
	{
		var prefab = Jalvezo.Utils.Unity.LoadPrefab(PrefabPath);

		return prefab.GetComponent<JobTreeModelView>();
	}

	public void Initialize(Dictionary<int, GameObject> modelsByJobId)
	{
		this.modelsByJobId = modelsByJobId;
	}

	public void UpdateView(Job job)
	{
		masterBonusBalloon.Initalize(job);
		InitTitleView(job);
		
		jobId = job.master.id;
		RepositionModel();
	}

	public void DestroyModelOnStage()
	{
		// GatherModels in the manager reparents every non-null registered model to its backyard
		// before calling this, so those models survive and only other children are destroyed.
		foreach (Transform m in modelContainer)
		{
			Destroy(m.gameObject);
		}
	}

	public void RepositionModel()
	{
		// Throws if the job's model has not been registered yet; a null value while a reload is
		// pending is skipped.
		if (modelsByJobId[jobId] == null)
		{
			return;
		}
		Jalvezo.Utils.Unity.AddChild(modelContainer.gameObject, modelsByJobId[jobId]);
	}

	private void InitTitleView(Job job)
	{
		jobName.text = job.JobModel.Name;
		// A max-level job swaps the normal frame for the master bonus frame and shows the aura.
		normalFrame.SetActive(!job.is_levelmax);
		masterBonusFrame.SetActive(job.is_levelmax);
		ShowRarity(job.master.rarity);
		aura.SetActive(job.is_levelmax);
	}

	private void ShowRarity(int rarity)
	{
		var rarityList = rarityGrid.GetChildList();
		var num = 0;
		// Enables the first `rarity` stars in child order and hides the rest. For example, rarity
		// 3 with five stars shows stars 0 to 2, then Reposition lays out the visible ones.
		foreach (Transform star in rarityGrid.transform)
		{
			star.gameObject.SetActive(num++ < rarity);
		}
		rarityGrid.Reposition();
	}
}
