/*
 * Scene controller for the composition screen. On awake it creates the view model and command,
 * wires the view and effect controller to them, and starts the shop BGM. OnStart then sets the
 * Start status. When a modal opened from this scene closes, it takes the CompositionParam left in
 * the application cache, removes it, and passes it to the command to begin composition. Escape
 * behaviour depends on the current effect status.
 */
using Peldaria;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// アクセサリ合成シーン
/// </summary>
public class AccessoryCompositionSceneController : BaseSceneController
{
	/// <summary>
	/// 合成演出で必要になるパラメータのクラス
	/// </summary>
	public class CompositionParam
	{
		/// <summary>
		/// Carries the base, the material, the resulting accessory and the slot index that the
		/// effect needs.
		/// </summary>
		public CompositionParam(PersonAccessory baseAccessory, PersonAccessory material, PersonAccessory newAccessory, int slotNum)
		{
			this.baseAccessory = baseAccessory;
			this.material = material;
			this.newAccessory = newAccessory;
			this.slotNum = slotNum;
		}
		public PersonAccessory baseAccessory;
		public PersonAccessory material;
		public PersonAccessory newAccessory;
		public int slotNum;
	}

	/// <summary>
	/// 演出 を制御するコンポーネント
	/// </summary>
	[SerializeField]
	[ObjectLabel("演出制御コンポーネント", typeof(AccessoryCompositionEffectController))]
	private AccessoryCompositionEffectController effectController;

	[SerializeField]
	[ObjectLabel("View", typeof(AccessoryCompositionView))]
	private AccessoryCompositionView view;

	private AccessoryCompositionViewModel viewModel;

	private AccessoryCompositionCommand command;

	/// <summary>
	/// キャッシュに入れるParamのキー
	/// </summary>
	public static readonly string CompositionCacheKey = "CompositionParam";

	/// <summary>
	/// 初期化時に呼ばれる Jackpotのライフサイクルメソッドです
	/// </summary>
	protected override void OnAwake()
	{
		IsShowHeader = false;

		viewModel = new AccessoryCompositionViewModel();
		command = new AccessoryCompositionCommand(viewModel);
		view.Init(command);
		// Runs after the command exists, because the effect controller stores both the view model
		// and the command.
		effectController.Init(viewModel, command);

		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.Common.PlayShop);
	}

	/// <summary>
	/// 開始時に呼ばれる Jackpotのライフサイクルメソッドです
	/// </summary>
	protected override void OnStart()
	{
		command.SetEffectViewStatus(AccessoryCompositionEffectController.EffectViewStatus.Start);
	}

	/// <summary>
	/// このシーン上で開かれたモーダルが終了時に呼ばれる Jackpotのライフサイクルメソッドです
	/// </summary>
	protected override void OnResumeModal()
	{
		CompositionParam param = Jackpot.ApplicationCache.Instance.Get<CompositionParam>(CompositionCacheKey);
		// Removed right after reading, so a later modal resume does not reuse the same parameters.
		Jackpot.ApplicationCache.Instance.Remove(CompositionCacheKey);

		command.BeginComposition(param);
	}

	/// <summary>
	/// Escape時に呼ばれる Jackpotのライフサイクルメソッドです
	/// </summary>
	protected override void OnEscape()
	{
		AccessoryCompositionEffectController.EffectViewStatus state = viewModel.EffectViewStatus.Value;

		// Idle returns home. CompositionResult acts only once the close button is visible. Every
		// other status, such as PlayEffect, ignores escape.
		switch (state)
		{
			case AccessoryCompositionEffectController.EffectViewStatus.Idle:
				command.GotoHome();
				break;
			case AccessoryCompositionEffectController.EffectViewStatus.CompositionResult:
				if (effectController.canCloseResult)
				{
					// ボタンが表示されている際はボタンが押されたときと同じ動作をさせる
					view.OnClickResultClose();
				}
				break;
			default:
				break;

		}
	}

}
