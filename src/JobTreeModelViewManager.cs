/*
 * Loads the character models for the job tree stage and arranges them. DownloadModel is a static
 * step run before the scene opens; it only downloads bundles for the jobs the character owns.
 * Initialize then loads those models into a hidden backyard and registers each in ModelsByJobId.
 * After loading, it gives every unowned job one shared black silhouette copied from the root job's
 * model. On each selection change, all registered models are pulled back to the backyard, the
 * stage is cleared, and the spawned JobTreeModelView, which shares the same dictionary, parents
 * the selected job's model.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JobTreeModelViewManager : MonoBehaviour
{
	[SerializeField]
	private Camera camera;

	[SerializeField]
	private Transform stage;

	[SerializeField]
	private Transform backyard;

	private JobTreeModelView modelView;

	private PersonCharacter chara;

	private JobTree tree;

	public Dictionary<int, GameObject> ModelsByJobId { get; private set; }

	public static void DownloadModel(PersonCharacter chara, JobTree tree, Action callback)
	{
		var rootJobId = tree.GetRootNode().JobId;

		var jobIds = chara.jobs
			.Where(job => job.status == JobStatus.having)
			.Select(job => job.master.id);

		var loadSequence = LoadSequence.Create(Daughters.LifeTimeEnum.Short, Daughters.CategoryEnum.JobTree);
		foreach (var jobId in jobIds)
		{
			loadSequence.AddLoadItem(CreateDownloadItem(chara, jobId));
		}

		loadSequence.OnDownloadCompleted = callback;
		loadSequence.ExecDownload();
	}

	public void Initialize(PersonCharacter chara, JobTree tree, JobTreeViewModel treeVM, Vector3 showcasePos, Action callback)
	{
		this.chara = chara;
		this.tree = tree;

		ModelsByJobId = new Dictionary<int, GameObject>();
		treeVM.SelectJob.Bind(OnUpdatedSelectJob);

		// The backyard stays inactive so models parked there are hidden. It is also the parent
		// passed to each load item.
		backyard.gameObject.SetActive(false);
		SpawnModelView(showcasePos, ModelsByJobId);

		var loadJobIds = chara.jobs
			.Where(job => job.status == JobStatus.having)
			.Select(job => job.master.id);

		// Both queries are deferred LINQ, so the unowned ids are worked out when the load callback
		// enumerates them, against chara.jobs as it is at that time.
		var silhouetteJobIds = chara.jobs.Select(job => job.master.id).Except(loadJobIds);
		LoadAndDownloadModel(chara, loadJobIds, () =>
		{
			// Runs after loading because the silhouette is cloned from the root job's loaded
			// model. The root job must be among the loaded owned jobs, or this lookup throws.
			CreateSilhouetteModelView(silhouetteJobIds, tree.GetRootNode().JobId);
			callback();
		});
	}

	public void LoadAndDownloadModel(Job targetJob)
	{
		// Keeps the key while the model reloads; GatherModels skips this null until the load
		// callback replaces it.
		ModelsByJobId[targetJob.master.id] = null;
		// No callback is passed; the load item's own handler writes the new model into the kept
		// key.
		LoadAndDownloadModel(chara, new List<int>{ targetJob.master.id }, null);
	}

	public void RepositionModels()
	{
		GatherModels();
		// Gathering first returns all models to the backyard, so the view re-parents only the
		// current job's model.
		modelView.RepositionModel();
	}

	private void LoadAndDownloadModel(PersonCharacter chara, IEnumerable<int> targetJobIds, Action callback)
	{
		var loadSequence = LoadSequence.Create(Daughters.LifeTimeEnum.Short, Daughters.CategoryEnum.JobTree);

		foreach (var jobId in targetJobIds)
		{
			loadSequence.AddLoadItem(CreateLoadItem(chara, jobId));
		}

		// Uses OnLoadFinished rather than a download-only completion, because the caller's
		// callback reads the registered models.
		loadSequence.OnLoadFinished = callback;
		loadSequence.ExecDownloadAndLoad();
	}

	private static CharacterLoadItem CreateDownloadItem(PersonCharacter chara, int jobId)
	{
		// Used only by DownloadModel's ExecDownload. Unlike CreateLoadItem, it gives no parent,
		// layers or handler for a loaded object.
		return new CharacterLoadItem(ResourceFormat.Bundle, CreateModelInfo(chara, jobId), null, false);
	}

	private CharacterLoadItem CreateLoadItem(PersonCharacter chara, int jobId)
	{
		return new CharacterLoadItem(ResourceFormat.Bundle, CreateModelInfo(chara, jobId), backyard, true, UnityEngine.LayerMask.NameToLayer("Unit"), UnityEngine.LayerMask.NameToLayer("Unit"),
			go =>
		{
			// Overwrites an existing key, which is the single-job reload case where the entry was
			// set to null. Otherwise the model is added on its first load.
			if (ModelsByJobId.ContainsKey(jobId))
			{
				ModelsByJobId[jobId] = go;
			}
			else
			{
				ModelsByJobId.Add(jobId, go);
			}
		});
	}

	private void SpawnModelView(Vector3 showcasePos, Dictionary<int, GameObject> modelsByJobId)
	{
		modelView = JobTreeModelView.Spawn();
		modelView.Initialize(modelsByJobId);
		modelView.transform.SetParent(stage, false);

		// Converts the NGUI showcase point to a world position at height 0, using the same 640f
		// that was used to measure it.
		const float height = 0f;
		var worldPos = Jalvezo.Utils.Unity.GetWorldPositionByNGUI(showcasePos, camera, height, 640f);
		modelView.transform.position = worldPos;
	}

	private static CharacterModelInfo CreateModelInfo(PersonCharacter chara, int jobId)
	{
		var gender = chara.CharacterModel.gender;
		var characterId = chara.CharacterModel.id;
		var preRegistration = chara.pre_registration;
		return new CharacterModelInfo(gender, characterId, jobId, preRegistration);
	}

	private void CreateSilhouetteModelView(IEnumerable<int> silhouetteJobIds, int silhouetteModelJobId)
	{
		var rootModel = ModelsByJobId[silhouetteModelJobId];
		// One instance, tinted black on the material of its first renderer, serves every unowned
		// job id, so only one of those jobs can have it on stage at a time.
		var silhouetteModel = (GameObject)Instantiate(rootModel);
		silhouetteModel.GetComponentInChildren<Renderer>().material.color = Color.black;
		silhouetteModel.transform.SetParent(backyard, false);

		foreach (var jobId in silhouetteJobIds)
		{
			// Except has already dropped owned ids and duplicates, so Add sees each id once.
			ModelsByJobId.Add(jobId, silhouetteModel);
		}
	}

	void OnUpdatedSelectJob(object sender, PropertyChangedEventArgs<Job> e)
	{
		DisplayExchange(e.NewValue);
	}

	private void DisplayExchange(Job displayJob)
	{
		GatherModels();
		modelView.UpdateView(displayJob);
	}

	private void GatherModels()
	{
		foreach (var job in ModelsByJobId)
		{
			// Skips entries nulled during a reload, so a model still being loaded is left alone.
			if (job.Value == null)
			{
				continue;
			}
			job.Value.transform.SetParent(backyard, false);
		}

		modelView.DestroyModelOnStage();
	}
}
