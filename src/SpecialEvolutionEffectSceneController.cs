/*
 * Plays the special evolution effect as a modal scene. The static SceneLoadEvent runs first: it
 * stores the parameters in ApplicationCache, looks up the character job master, downloads its
 * whole_image and then flags the scene as ready to load. OnStart reads the same parameters back
 * and loads that image with a callback that initializes the effect view. It flags fade-in once
 * loading ends. The view's finish callback closes the modal scene.
 */
using System.Collections.Generic;
using Daughters;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;
using System;
using Jackpot;

/// <summary>
/// 覚醒かけたときの演出を再生するコントローラー
/// </summary>
public class SpecialEvolutionEffectSceneController : ModalSceneController
{
	#region Constant

	/// <summary>
	/// The cache key is the param type's full name. SceneLoadEvent uses it to store the parameters
	/// and GetSceneParamFromCache uses it to read them back.
	/// </summary>
	private static readonly string SceneParamKey = typeof(SpecialEvolutionEffectSceneParam).ToString();

    #endregion

	#region Typedef

	/// <summary>
	/// 特別進化に必要なデータをまとめたパラメータ
	/// </summary>
    public class SpecialEvolutionEffectSceneParam : BaseSceneController.BaseParams
    {
        public int CharaMasterId { get; set; }
        public int JobMasterId { get; set; }
        public GameObject NextJobModel { get; set; }
    }

    #endregion

	#region Field

	[SerializeField]
	private SpecialEvolutionEffectView effectView;

	#endregion

	#region StaticMethod

	public static void SceneLoadEvent(BaseSceneController.BaseParams args)
	{
		// args is expected to be a SpecialEvolutionEffectSceneParam; the as cast yields null for
		// any other type.
		var sceneParam = args as SpecialEvolutionEffectSceneParam;
		ApplicationCache.Instance.Set(SceneParamKey, sceneParam);

		var master = LoadJobModelMaster(sceneParam.CharaMasterId, sceneParam.JobMasterId);
		var loadItem = GetCharacter2dLoadItem(master);

		var loadItems = new List<ILoadItem>();
		loadItems.Add(loadItem);

		DownloadAssets(loadItems, () =>{
			SceneManager.IsReadyLoad = true;
		});
	}

	/// <summary>
	/// Builds the args for SceneLoadEvent. NextJobModel is handed unchanged to the view, which
	/// parents it under its model container.
	/// </summary>
	public static SpecialEvolutionEffectSceneParam CreateParam(int charaMasterId, int jobMasterId, GameObject nextJobModel)
	{
		return new SpecialEvolutionEffectSceneParam{
			CharaMasterId = charaMasterId,
			JobMasterId = jobMasterId,
			NextJobModel = nextJobModel
		};
	}

	
	private static SpecialEvolutionEffectSceneParam GetSceneParamFromCache()
	{
		var cache = ApplicationCache.Instance;
		return cache.Get<SpecialEvolutionEffectSceneParam>(SceneParamKey);
	}

	private static void DownloadAssets(List<ILoadItem> loadItems, Action callback)
	{
		var loadSequence = LoadSequence.Create();

		loadSequence.AddLoadItems(loadItems);
		loadSequence.OnDownloadCompleted += callback;

		loadSequence.ExecDownload();
	}

	/// <summary>
	/// Unlike DownloadAssets, this loads with a short lifetime in the SpecialEvolution category,
	/// and it signals OnLoadFinished rather than download completion.
	/// </summary>
	private static void LoadAssets(List<ILoadItem> loadItems, Action callback)
	{
		var loadSequence = LoadSequence.Create(LifeTimeEnum.Short, CategoryEnum.SpecialEvolution);

		loadSequence.AddLoadItems(loadItems);
		loadSequence.OnLoadFinished += callback;

		loadSequence.ExecLoad();
	}

	/// <summary>
	/// The callback is optional. The download step passes none, so the texture it receives is
	/// ignored there.
	/// </summary>
	private static ILoadItem GetCharacter2dLoadItem(CharacterJobModelMaster master, Action<Texture2D> callback = null)
	{
		return new Character2DTextureLoadItem(ResourceFormat.Bundle, master.whole_image, (texture) =>{
			if(callback != null)
			{
				callback(texture);
			}
		});
	}

	private static CharacterJobModelMaster LoadJobModelMaster(int charaMasterId, int jobMasterId)
	{
		using (var connection = new CharacterJobModelMasterConnection()) {
			return connection.GetByIds(charaMasterId, jobMasterId);
		}
	}

	#endregion

	#region UnityMethod

	protected override void OnAwake ()
	{
		IsShowHeader = false;
		IsShowFooter = false;
	}

	protected override void OnStart ()
	{
		var sceneParam = GetSceneParamFromCache();

		// The master is looked up again because the cached parameters hold only the ids.
		var master = LoadJobModelMaster(sceneParam.CharaMasterId, sceneParam.JobMasterId);

		var loadItem = GetCharacter2dLoadItem(master, (texture) => {
			effectView.Initialize(
				sceneParam.CharaMasterId,
				sceneParam.JobMasterId,
				texture,
				sceneParam.NextJobModel,
				() => SceneManager.CloseModalScene());
		});

		var loadItems = new List<ILoadItem> { loadItem };
		// Fade-in is allowed only when the load sequence reports that it has finished.
		LoadAssets(loadItems, () => {
			SceneManager.IsReadyFadeIn = true;
		});

		SoundManager.Instance.PostEvent(SoundEvents.Se.JobTree.PlayStartEvolutionRarity6);
	}

	#endregion
}
