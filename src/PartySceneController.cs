/*
 * Runs the party scene. Before the scene loads, it downloads the asset bundles for the user's
 * parties. On awake it builds the view model, command, view and controller, and it runs setup on
 * start and again on return from a modal. Loading ends when Party3dController calls LoadEventEnd
 * after its models load. A flag cached through SetApplicationCacheCharaChangeFlag is read once
 * after the fade to announce a newly set character, and the chosen party is saved when the scene
 * is disabled.
 */
using System.Collections.Generic;
using Daughters;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

[System.Serializable]
public class PartySceneController : BaseSceneController 
{
	[SerializeField]
	private PartyView view;
	[SerializeField]
	private PartyController controller;

	private PartyCommand command;
	private PartyViewModel viewModel;

	/// <summary>
	/// Appending the type name ties the cache key to this scene controller.
	/// </summary>
	private static readonly string ApplicationCacheKeyCharaChangeFlag =
		"CharaChangeFlag" + typeof(PartySceneController);

	public static void SceneLoadEvent()
	{
		// Marks the scene ready to load only after the bundles for all the user's parties have
		// downloaded.
		DownloadAssetBundle(() =>
			{
				SceneManager.IsReadyLoad = true;
			});
	}

	/// <summary>
	/// ローディング終了処理
	/// </summary>
	public static void LoadEventEnd()
	{
		if (LoadingView.Instance.IsShow)
		{
			LoadingView.Instance.Close();
		}
		SceneManager.IsReadyFadeIn = true;
	}

	/// <summary>
	/// キャラクター変更フラグを設定する
	/// </summary>
	public static void SetApplicationCacheCharaChangeFlag(bool changeCharacter)
	{
		var cache = new BoolWrapClass(changeCharacter);
		Jackpot.ApplicationCache.Instance.Set(ApplicationCacheKeyCharaChangeFlag, cache);
	}

	protected override void OnResumeModal ()
	{
		if (!LoadingView.Instance.IsShow)
		{
			LoadingView.Instance.Open();
		}
		command.Setup();
		SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayHome);
	}

	protected override void OnEndFadeModal()
	{
		// ユニット変更時のセリフ表記
		if (Jackpot.ApplicationCache.Instance.Contains(ApplicationCacheKeyCharaChangeFlag))
		{
			var flag = Jackpot.ApplicationCache.Instance.Get<BoolWrapClass>(ApplicationCacheKeyCharaChangeFlag);
			// The flag is removed before its value is checked, so the message shows at most once
			// per time it is set.
			Jackpot.ApplicationCache.Instance.Remove(ApplicationCacheKeyCharaChangeFlag);
			if(!flag.Value){ return; }

			var info = viewModel.CurrentCharacterInfo;
			CharacterVoiceManager.Instance.Play(CharacterVoiceManager.CommonEvents.Call, info.ModelInfo.CharacterModelId);

			// Job name and character name are joined with no separator.
			string characterName = string.Format("{0}{1}", info.JobName, info.Name);
			var jp = Peldaria.Localizer.Translate(DictionaryKeys.Party.FinishSetChara, new object[]{characterName});
			Toast.Open(jp);
			SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayEquip);
		}
	}

	class BoolWrapClass{
		private bool value;
		public BoolWrapClass(bool value = false){
			this.value = value;
		}
		public bool Value{
			get{return value;}
			set{this.value = value;}
		}
	}

	protected override void OnEscape ()
	{
		SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap);
		SoundBankManager.UnloadSceneMove();
	}

	private static void DownloadAssetBundle(System.Action callback)
	{
		var sequence = LoadSequence.Create(true);
		sequence.AddLoadItems(LoadItemHelper.GetPersonBattlePartyLoadItems(ResourceFormat.Bundle, User.Instance.Parties));
		sequence.OnDownloadCompleted = callback;
		sequence.ExecDownload();
	}

	private void Init()
	{
		// The starting party index is the saved party's page_id minus one, so page 1 maps to index
		// 0.
		viewModel = new PartyViewModel(User.Instance.PersonInfo.CurrentParty.page_id - 1);

		command = new PartyCommand(viewModel);

		view.Init(command);
		controller.Init(viewModel);
	}

	protected override void OnAwake()
	{
		Init();
		SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayHome);
	}

	protected override void OnStart()
	{
		command.Setup();
	}

	protected override void OnDisabled()
	{
		// Saves the selected party to the user when the scene is disabled.
		command.SetCurrentParty();
	}
}
