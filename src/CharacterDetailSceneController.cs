/*
 * Runs the character detail modal scene. SceneLoadEvent stores the parameters in the application
 * cache, and OnAwake takes them out, builds the view model and command, and wires controller and
 * view. OnStart reuses a model handed over from the gacha or loads one, and OnInitEnd then fills
 * the UI and allows fade-in only once that model exists. After the fade, OnEndFade opens the luck
 * toast. On fade-out, a handed-over model gets its saved hierarchy back.
 */
using UnityEngine;

using Daughters;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

public class CharacterDetailSceneController : ModalSceneController
{
	/// <summary>
	/// CreateParams replaces Default with GetedJob or StillJob. Gacha makes closing shut all modal
	/// scenes, and StillJob sets the first flag given to the status view.
	/// </summary>
	public enum DetailType
	{
		Default,
		Gacha,
		GetedJob,
		StillJob
	}

	[SerializeField] private CharacterDetailView view;
	[SerializeField] private CharacterDetailController controller;

	private CharacterDetailViewModel viewModel;
	private CharacterDetailCommand command;

	private CharacterDetaileSceneParam param;

	private GameObject charaModel;

	private HierarchyInfo backup;

	/// <summary>
	/// This key is shared by SceneLoadEvent, which stores the params, and OnAwake, which reads and
	/// removes them.
	/// </summary>
	private static readonly string ParamCacheKey = typeof(CharacterDetaileSceneParam).ToString();

	public static void SceneLoadEvent(BaseSceneController.BaseParams args)
	{
		var gachaDetailArgs = args as CharacterDetaileSceneParam;
		// Arguments of another type cancel the load and mark the scene ready to load and fade in.
		if (gachaDetailArgs == null)
		{
			SceneManager.LoadCancel();
			SceneManager.IsReadyLoad = true;

			SceneManager.IsReadyFadeIn = true;
		}

		Jackpot.ApplicationCache.Instance.Set(ParamCacheKey, gachaDetailArgs);

		SceneManager.IsReadyLoad = true;
	}

	/// <summary>
	/// キャラクター情報ダイアログのパラメータを生成する
	/// </summary>
	public static CharacterDetaileSceneParam CreateParams(
		CharacterMaster character,
		Job job,
		bool preRegistration,
		DetailType type = DetailType.Default,
		int luckUpValue = 0,
		int getMedalValue = 0,
		GameObject model = null)
	{
		if (type == DetailType.Default)
		{
			// Example: a job whose status is having becomes GetedJob, and any other status becomes
			// StillJob.
			type = job.status == JobStatus.having ? DetailType.GetedJob : DetailType.StillJob;
		}
		return new CharacterDetaileSceneParam(character, job, preRegistration, type, luckUpValue, getMedalValue, model);
	}

	private void OnInitEnd()
	{
		controller.Setup(param.Character, param.Job, charaModel, param.DetailType);
		command.Setup(param.Job);
		SceneManager.IsReadyFadeIn = true;
	}

	private void FetchCharacterModel()
	{
		// ガチャで出現したキャラのモデルが残っている
		if (charaModel != null)
		{
			// A model left over from the gacha is reparented here and init finishes at once, with
			// no load.
			Unity.AddChild(gameObject, charaModel);
			OnInitEnd();
			return;
		}

		CharacterModelMaster masterModel;
		using (var masterConnection = new CharacterModelMasterConnection())
		{
			// The model master is looked up by model_id.
			masterModel = masterConnection.GetById(param.Character.model_id);
		}

		// The load key combines the model master's gender, the model id, the job model id and the
		// pre-registration flag.
		var charaModelInfo = new CharacterModelInfo(masterModel.gender, param.Character.model_id, param.Job.JobModel.job_m_id, param.PreRegistration);

		var item = LoadItemHelper.GetCharacterModelLoadItem(
			ResourceFormat.Bundle,
			charaModelInfo,
			transform,
			true,
			LayerMask.NameToLayer("Unit"),
			LayerMask.NameToLayer("Unit"),
			(obj, info) =>
			{
				Unity.SetLayer<SkinnedMeshRenderer>(obj.transform, LayerMask.NameToLayer("Unit"));
				// The loaded object is kept so that OnInitEnd, run as OnLoadFinished, can hand it
				// to the controller.
				charaModel = obj;
			});

		var sequence = LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.Default, true);
		sequence.AddLoadItem(item);
		sequence.OnLoadFinished = OnInitEnd;
		sequence.ExecDownloadAndLoad();
	}

	protected override void CloseModal()
	{
		command.CloseScene();
	}

	protected override void OnEndFade()
	{
		command.OpenToast(param.Job);
	}
	
	protected override void OnAwake()
	{
		IsShowHeader = false;
		IsShowFooter = false;

		param = Jackpot.ApplicationCache.Instance.Get<CharacterDetaileSceneParam>(ParamCacheKey);
		charaModel = param.Model;
		backup = param.TransformBuckup;
		// Removed as soon as it is read, so a later open cannot pick up these params.
		Jackpot.ApplicationCache.Instance.Remove(ParamCacheKey);
		
		viewModel = new CharacterDetailViewModel();
		// Only the Gacha type makes the command close all modal scenes.
		command = new CharacterDetailCommand(viewModel, param.DetailType == DetailType.Gacha, param.LuckUpValue, param.GetMedalValue, param.Character.model_id);
		
		controller.Init(viewModel);
		view.Init(command);
	}

	protected override void OnStart()
	{
		FetchCharacterModel();
	}

	protected override void OnEndFadeOut()
	{
		// Only a model passed in through the params has a backup, so a model this scene loaded
		// itself is not restored.
		if (backup != null)
		{
			backup.Apply(charaModel);
		}
	}

	public class CharacterDetaileSceneParam : BaseSceneController.BaseParams
	{
		public CharacterMaster Character { get; private set; }
		public Job Job { get; private set; }
		public bool PreRegistration { get; private set; }
		public DetailType DetailType { get; private set; }
		public int LuckUpValue { get; private set; }
		public int GetMedalValue { get; private set; }
		public GameObject Model { get; private set; }
		public HierarchyInfo TransformBuckup { get; private set; }

		public CharacterDetaileSceneParam(CharacterMaster character, Job job, bool preRegistration, DetailType type, int luckUpValue = 0, int getMedalValue = 0, GameObject model = null)
		{
			Character = character;
			Job = job;
			PreRegistration = preRegistration;
			DetailType = type;
			LuckUpValue = luckUpValue;
			GetMedalValue = getMedalValue;
			Model = model;
			// The snapshot is taken here, before the scene reparents the model, so that
			// OnEndFadeOut can put it back.
			TransformBuckup = model == null ? null : new HierarchyInfo(model);
		}
	}
}
