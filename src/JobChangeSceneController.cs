/*
 * Modal scene for picking a character's job. Parameters travel through ApplicationCache:
 * SceneLoadEvent stores them under the parameter type's name. OnAwake reads them, removes the
 * entry so it is not reused, and builds the command that the view forwards clicks to. OnStart then
 * builds the job list and allows fade-in.
 */
using System;
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using Jackpot;

/// <summary>
/// ジョブチェンジシーンを管理する
/// </summary>
public class JobChangeSceneController : ModalSceneController {

	public class JobChangeSceneParams : BaseParams {
		public JobChangeSceneParams( bool fromPartyEdit, PersonBattleParty party, PersonCharacter chara, Action onChangedJob ) {
			FromPartyEdit = fromPartyEdit;
			Party = party;
			Chara = chara;
			OnChangedJob = onChangedJob;
		}
		public bool FromPartyEdit { get; private set; }
		public PersonBattleParty Party { get; private set; }
		public PersonCharacter Chara { get; private set; }
		public System.Action OnChangedJob { get; private set; }
	}

	[SerializeField] JobChangeView view;
	[SerializeField] JobChangeController controller;

	static readonly string ParamCacheKey = typeof( JobChangeSceneParams ).ToString( );
	JobChangeCommand command;
	JobChangeSceneParams param;

	public static void SceneLoadEvent( BaseSceneController.BaseParams args ) {
		var param = args as JobChangeSceneController.JobChangeSceneParams;
		ApplicationCache.Instance.Set <JobChangeSceneParams>( ParamCacheKey, param );
		SceneManager.IsReadyLoad = true;
	}

	public static BaseSceneController.BaseParams CreateParams( PersonBattleParty party, PersonCharacter chara, Type sceneControllerTypeof, Action onChangedJob = null ) {
		// A null callback becomes a no-op, so the command can invoke it after a party update
		// without checking.
		onChangedJob = onChangedJob ?? ( ( ) => { } );
		// FromPartyEdit is true only when the opening scene's controller type is
		// PartyEditSceneController.
		var param = new JobChangeSceneParams(
			sceneControllerTypeof == typeof( PartyEditSceneController ),
			party, chara, onChangedJob );
		return param;
	}

	protected override void OnAwake( ) {
		IsShowHeader = false;
		param = ApplicationCache.Instance.Get <JobChangeSceneParams>( ParamCacheKey );
		ApplicationCache.Instance.Remove( ParamCacheKey );
		command = new JobChangeCommand( param );
		view.Init( command );
	}

	protected override void OnStart( ) {
		controller.Setup( view, param.Chara );
		SceneManager.IsReadyFadeIn = true;
	}
}
