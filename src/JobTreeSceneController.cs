/*
 * Drives the job tree scene: it fetches data before loading, wires the views, and handles escape,
 * fade and return from a modal. SceneLoadEvent requests the character's job tree and caches the
 * response with the growing and focus job ids under SceneParamKey. It then downloads the owned
 * models before marking the scene ready. OnStart reads that cache, builds the shared JobTree, view
 * model and command, and initializes each view. Once the models load, it selects the root job,
 * focuses the camera and allows fade-in. OnEndFade either plays the grow effect or clears the
 * cache.
 */
using System.Collections.Generic;
using Daughters;
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class JobTreeSceneController : BaseSceneController
{
	[SerializeField]
	private JobTreeModelViewManager modelViewManager;

	[SerializeField]
	private JobTreeEvolveEffectManager effectManager;

	[SerializeField]
	private JobTreeJobStatusView jobStatusView;

	[SerializeField]
	private JobEvolveConfirmBottomView evolveConfirmView;

	[SerializeField]
	private JobTreeFooterView footerView;

	[SerializeField]
	private JobTreeView treeView;
	
	[SerializeField]
	private JobTreeCameraController cameraCtrl;

	private JobTreeCommand command;

	public class JobTreeParams : BaseParams
	{
		public long CharacterId { get; set; }
		/// <summary>
		/// Zero means no grow effect is played.
		/// </summary>
		public int GrowingJobId { get; set; }
		/// <summary>
		/// An id that matches no node leaves the camera unfocused.
		/// </summary>
		public int DefaultFocusJobId { get; set; }
	}

	private const string SceneParamKey = "JobTreeSceneParameters";

	public static JobTreeParams CreateParams(long characterId, int growingJobId = 0, int defaultFocusJobId = 0)
	{
		return new JobTreeParams
		{
			CharacterId = characterId,
			GrowingJobId = growingJobId,
			DefaultFocusJobId = defaultFocusJobId
		};
	}
	
	public static void SceneLoadEvent(BaseParams args)
	{
        var treeParams = args as JobTreeParams;

		var request = new Dictionary<string, object>
		{
			{ "stack_id", treeParams.CharacterId }
		};

		// The scene is marked ready only after the bundle download finishes, so OnStart can rely
		// on the cached tuple being present.
		ApiRequest.Call<CharacterJobTreeResponse>(request, response =>
		{
				var characterJobTreeResponse = new CharacterJobTreeResponse(response);
				var growingJobId = treeParams.GrowingJobId;
				var defaultFocusJobId = treeParams.DefaultFocusJobId;
				
				ApplicationCache.Instance.Set(SceneParamKey, new Tuple<CharacterJobTreeResponse, int, int>(characterJobTreeResponse, growingJobId, defaultFocusJobId));

				JobTreeModelViewManager.DownloadModel(characterJobTreeResponse.character, new JobTree(characterJobTreeResponse.job_tree_dict),
					() =>
					{
						SceneManager.IsReadyLoad = true;
					});	
		});
	}

	protected override void OnEscape()
	{
		// Escape does nothing while an evolve effect plays, so the effect cannot be interrupted.
		if (effectManager.IsEffecting)
		{
			return;
		}

		if (evolveConfirmView.IsOpen)
		{
			evolveConfirmView.OnNegativeBtn();
			return;
		}

		footerView.OnBackBtn();
	}
	
	private Tuple<CharacterJobTreeResponse, int, int> GetResponseAndGrowJobIdAndFocusIdFromCache()
	{
		return ApplicationCache.Instance.Get<Tuple<CharacterJobTreeResponse, int, int>>(SceneParamKey);
	}

	protected override void OnAwake()
	{
		IsShowHeader = false;
		SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayGacha);
	}

	protected override void OnStart()
	{
        var args = GetResponseAndGrowJobIdAndFocusIdFromCache();
		var response = args.Item1;
		var growJobId = args.Item2;
		var focusJobId = args.Item3;

		var chara = response.character;
		var treeViewModel = new JobTreeViewModel();
		var tree = new JobTree(response.job_tree_dict);
		// One view model and one command are shared by all views, so a selection made anywhere
		// reaches every SelectJob binding.
		command = new JobTreeCommand(tree, treeViewModel, chara, effectManager, modelViewManager, evolveConfirmView);

		jobStatusView.Initialize(treeViewModel, command);
		evolveConfirmView.Initialize(chara, treeViewModel, command);
		footerView.Initialize(chara, treeViewModel);
		treeView.Initialize(tree, chara, treeViewModel, command, growJobId);
		cameraCtrl.Initialize(treeView);
		effectManager.Initialize(treeView, cameraCtrl, modelViewManager);

		modelViewManager.Initialize(chara, tree, treeViewModel, jobStatusView.GetModelPosOnUIRoot(),
			() =>
			{
				// Selecting the root fires every SelectJob binding, including the model manager's,
				// which can now place the root model because the models are registered.
				command.UpdateSelectJob(tree.GetRootNode().JobId);
				// Matches on JobModel.job_m_id rather than master.id.
				var focusNodeView = treeView.NodeViews.Find(n => n.Job.JobModel.job_m_id == focusJobId);
				if (focusNodeView != null)
				{
					cameraCtrl.Focus(focusNodeView.transform.position);
				}
				SceneManager.IsReadyFadeIn = true;
			});
	}

	protected override void OnEndFade()
	{
		TutorialController.Instance.StartTutorial(new[]
		{
			TutorialScreenPhase.rarity3_evolution,
			TutorialScreenPhase.rarity4_job_master,
			TutorialScreenPhase.rarity4_evolution
		});
		
		var growJobId = GetResponseAndGrowJobIdAndFocusIdFromCache().Item2;
		// With no growing job the cache is removed now. Otherwise it stays, so OnResumeModal can
		// still read the grow id.
		if (growJobId == 0)
		{
			ApplicationCache.Instance.Remove(SceneParamKey);
			return;
		}

		command.StartGrowEffect(growJobId);
	}

	protected override void OnResumeModal()
	{
		modelViewManager.RepositionModels();
		var args = GetResponseAndGrowJobIdAndFocusIdFromCache();

		// args is null once OnEndFade has removed the cache; in that case the current selection is
		// applied again instead.
		if (args != null && args.Item2 != 0)
		{
			var growJobId = args.Item2;
			command.UpdateSelectJob(growJobId);
		}
		else
		{
			command.UpdateSelectJobSelf();
		}
		
		TutorialController.Instance.StartTutorial(new[] { TutorialScreenPhase.rarity4_job_master, TutorialScreenPhase.rarity5_complete });
	}
}
