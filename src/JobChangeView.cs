/*
 * Forwards job item taps and the back button to the job change command set by Init, which must run
 * first.
 */
using Peldaria;
using UnityEngine;
using Jalvezo.Common;
using Jackpot;

/// <summary>
/// ジョブチェンジシーンの各ボタン押下イベントを管理する
/// </summary>
public class JobChangeView : MonoBehaviour {

	JobChangeCommand command;

	public void Init( JobChangeCommand command ) {
		this.command = command;
	}

	public void OnClickItem( Job job ) {
		command.JobDecision( job );
	}

	public void OnClickBackButton( ) {
		command.CloseScene( );
	}
}
