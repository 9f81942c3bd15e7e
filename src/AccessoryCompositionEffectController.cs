/*
 * Runs the composition effect screen from the status value held in the view model. Init resets
 * that status and the accessory properties, then binds handlers. From then on, base and material
 * changes redraw the two thumbnails, and a result change fills the result detail and keeps its
 * slot description. Status changes drive the animator, the UI visibility, the balloons and the
 * sounds. The controller mostly reacts: timers and balloon callbacks move the status forward
 * through the command, for example Start → (greeting balloon) Idle, and PlayEffect → (animation
 * length) CompositionResult. Init must run before any status change, because the handlers use the
 * viewModel and command it stores.
 */
using UnityEngine;

/// <summary>
/// アクセサリ合成演出の制御クラス
/// </summary>
public class AccessoryCompositionEffectController : MonoBehaviour
{
	/// <summary>
	/// Screen states, set through the command and handled in OnChangeEffectState.
	/// </summary>
	public enum EffectViewStatus
	{
		Start,
		Idle,
		PlayEffect,
		CompositionResult,
		ReturnIdle
	}

	/// <summary>
	/// Pairs the result accessory with the slot index it gained. SlotNum indexes slot_effects and
	/// chooses which row of the result detail is highlighted, so it must be within the accessory's
	/// slot_effects range.
	/// </summary>
	public class CompositionDetailParam
	{
		public CompositionDetailParam(Peldaria.PersonAccessory accessory, int slotNum)
		{
			Accessory = accessory;
			SlotNum = slotNum;
		}

		public Peldaria.PersonAccessory Accessory
		{
			get;
			private set;
		}

		public int SlotNum
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// 合成対象のアクセサリ
	/// </summary>
	[SerializeField]
	[ObjectLabel("合成するアクセサリ", typeof(AccessoryThumbnailController))]
	private AccessoryThumbnailController[] accessories = new AccessoryThumbnailController[2];

	/// <summary>
	/// 演出のアニメーションコントローラーのコンポーネント
	/// </summary>
	[SerializeField]
	[ObjectLabel("アニメーションコントローラー", typeof(Animator))]
	private Animator animationController;

	/// <summary>
	/// UIをまとめているGameObject
	/// </summary>
	[SerializeField]
	[ObjectLabel("UIの親オブジェクト", typeof(GameObject))]
	private GameObject uiObjectRoot;

	/// <summary>
	/// 文字演出のGameObject
	/// </summary>
	[SerializeField]
	[ObjectLabel("文字演出", typeof(GameObject))]
	private GameObject labelEffect;

	/// <summary>
	/// 合成結果のエフェクトの制御コンポーネント
	/// </summary>
	[SerializeField]
	[ObjectLabel("合成結果詳細", typeof(AccessoryDetailController))]
	private AccessoryDetailController resultDetailController;

	[SerializeField]
	[ObjectLabel("吹き出しの表示位置", typeof(GameObject))]
	private GameObject balloonPivot;
	
	[SerializeField]
	[ObjectLabel("閉じるボタン", typeof(Jalvezo.Common.ButtonAction))]
	private Jalvezo.Common.ButtonAction closeButton;

	private AccessoryCompositionViewModel
		viewModel;

	private AccessoryCompositionCommand
		command;

	/// <summary>
	/// The balloon created most recently; greeting and result balloons both overwrite it.
	/// PlayEffect destroys it and ReturnIdle closes it.
	/// </summary>
	private Balloon
		balloon;

	/// <summary>
	/// Written by UpdateResultDitail and read when the result balloon is built, so the result must
	/// be set before that balloon opens.
	/// </summary>
	private string
		resultDescription;

	/// <summary>
	/// アクセサリの表示用GameObjectを配置する階層
	/// </summary>
	static private readonly int AccessoryDepth = 300;

	/// <summary>
	/// アクセサリ2つが合流し終わるまでの大体のタイミング
	/// </summary>
	static private readonly float StartBalloonDelayTime = 0.7f;

	/// <summary>
	/// 合成結果画面の閉じるボタンを表示するまでのディレイ
	/// </summary>
	static private readonly float ButtonViewDelay = 0.3f;

	/// <summary>
	/// Fired as a trigger via SetTrigger, whereas AnimationStateComposition is a state name passed
	/// to Animator.Play.
	/// </summary>
	static private readonly string AnimationStateStart = "start";

	static private readonly string AnimationStateComposition = "combine";

	/// <summary>
	/// Prefab path shared by the greeting balloon and the result balloon.
	/// </summary>
	static private readonly string BalloonPrefab = "Default/Prefabs/UI/AccessoryComposition/AccessoryCompositionBalloon";

	/// <summary>
	/// 合成結果の詳細画面を閉じ可能か
	/// </summary>
	public bool canCloseResult
	{
		// True only while the close button's own GameObject is active (activeSelf ignores
		// parents). CompositionResult hides the button, and the result balloon shows it again
		// after ButtonViewDelay.
		get
		{
			bool closeButtonActive = true;
			return closeButton.gameObject.activeSelf == closeButtonActive;
		}
	}

	/// <summary>
	/// 合成演出に必要な情報をセットする
	/// </summary>
	/// <param name="viewModel">合成シーンのView Model</param>
	/// <param name="command">合成シーンのコマンド</param>
	public void Init(AccessoryCompositionViewModel viewModel, AccessoryCompositionCommand command)
	{
		this.viewModel = viewModel;
		this.command = command;

		// Starts at Idle with all three accessory properties cleared before the handlers are
		// bound.
		viewModel.EffectViewStatus.Value = AccessoryCompositionEffectController.EffectViewStatus.Idle;
		viewModel.CompositionBase.Value = null;
		viewModel.CompositionMaterial.Value = null;
		viewModel.CompositionResult.Value = null;

		Bind();
	}

	/// <summary>
	/// View Modelに渡されたデータをBindする
	/// </summary>
	private void Bind()
	{
		viewModel.EffectViewStatus.Bind(OnChangeEffectState);
		viewModel.CompositionBase.Bind(UpdateBase);
		viewModel.CompositionMaterial.Bind(UpdateMaterial);
		viewModel.CompositionResult.Bind(UpdateResultDitail);
	}

	#region UI

	/// <summary>
	/// 合成ベースのアクセサリを更新する
	/// </summary>
	private void UpdateBase(System.Object sender, Jackpot.PropertyChangedEventArgs<Peldaria.PersonAccessory> e)
	{
		// Slot 0 of accessories is the base; a null value empties the thumbnail instead of showing
		// data.
		if (e.NewValue == null)
		{
			accessories[0].SetEmpty();
		}
		else
		{
			accessories[0].SetData(e.NewValue);
		}
	}

	/// <summary>
	/// 合成素材のアクセサリを更新する
	/// </summary>
	private void UpdateMaterial(System.Object sender, Jackpot.PropertyChangedEventArgs<Peldaria.PersonAccessory> e)
	{
		// Slot 1 of accessories is the material, handled the same way as the base.
		if (e.NewValue == null)
		{
			accessories[1].SetEmpty();
		}
		else
		{
			accessories[1].SetData(e.NewValue);
		}
	}

	/// <summary>
	/// 合成結果のアクセサリを更新する
	/// </summary>
	private void UpdateResultDitail(System.Object sender, Jackpot.PropertyChangedEventArgs<CompositionDetailParam> e)
	{
		// A null result is ignored, so the previous detail and resultDescription remain.
		if (e.NewValue != null)
		{
			int slotNum = e.NewValue.SlotNum;

			resultDetailController.Init(e.NewValue.Accessory);
			resultDetailController.SetColor(slotNum, Jalvezo.Common.Colors.Base.YellowGreen);
			resultDetailController.SetEffect(slotNum, UILabel.Effect.Outline8);
			resultDetailController.ShowExtendObject(slotNum);

			// For example, SlotNum 2 reads the third entry of slot_effects.
			resultDescription = e.NewValue.Accessory.slot_effects[slotNum].EffectDescription;
		}
	}
	#endregion UI

	#region Effect
	/// <summary>
	/// 演出への状態変化した時の処理
	/// </summary>
	private void OnChangeEffectState(System.Object sender, Jackpot.PropertyChangedEventArgs<EffectViewStatus> e)
	{
		switch (e.NewValue)
		{
			case EffectViewStatus.Start:
				animationController.SetTrigger(AnimationStateStart);
				uiObjectRoot.SetActive(true);
				labelEffect.SetActive(false);
				resultDetailController.gameObject.SetActive(false);
				// The greeting balloon opens 0.7 after the start trigger, roughly when the two
				// accessories finish merging.
				TimeManager.Instance.Add(StartBalloonDelayTime, ShowBalloonGreeting);
				break;

			case EffectViewStatus.Idle:
				SceneManager.ShowMenuSet(false, true, false);
				uiObjectRoot.SetActive(true);
				labelEffect.SetActive(false);
				resultDetailController.gameObject.SetActive(false);
				break;
			case EffectViewStatus.PlayEffect:
			{
				// Removes any greeting balloon still on screen before the composition animation
				// hides the UI.
				if (balloon != null)
				{
					Destroy(balloon.gameObject);
				}
				TimeManager.Instance.Add(1, () =>
				{
					SceneManager.ShowMenuSet(false, false, false);
				});

				uiObjectRoot.SetActive(false);

				animationController.Play(AnimationStateComposition);

				// After 2, the combine state is expected to be current, so the length of its first
				// clip on layer 0 is read. The status moves to CompositionResult after that
				// length: a 3.5 clip gives 2 + 3.5 = 5.5 after PlayEffect.
				TimeManager.Instance.Add(2, () =>
				{
					AnimatorStateInfo info = animationController.GetCurrentAnimatorStateInfo(0);
					AnimatorClipInfo clipInfo = animationController.GetCurrentAnimatorClipInfo(0)[0];

					TimeManager.Instance.Add(clipInfo.clip.length, () =>
					{
						command.SetEffectViewStatus(EffectViewStatus.CompositionResult);
					});
				});

				// SE再生
				SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Accessory.PlayBeginComposition);
			}
			break;

			// The close button is hidden here; it reappears only through the result balloon's
			// callback, which keeps canCloseResult false until then.
			case EffectViewStatus.CompositionResult:
				resultDetailController.gameObject.SetActive(true);
				closeButton.gameObject.SetActive(false);
				break;

			// Only closes an existing balloon; any further status change comes from that balloon's
			// callbacks.
			case EffectViewStatus.ReturnIdle:
				if (balloon != null)
				{
					balloon.Close(true);
				}
				break;
		}
	}

	/// <summary>
	/// Turns on the success text effect together with its sound.
	/// </summary>
	private void ShowLabelEffect()
	{
		labelEffect.SetActive(true);
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Accessory.PlayShowSuccessLabel);
	}

	private void ShowBalloonGreeting()
	{
		// The single callback sets the status back to Idle through the command.
		balloon = Balloon.Create(balloonPivot, BalloonPrefab, UIWidget.Pivot.BottomLeft, (GameObject obj) =>
		{
			command.SetEffectViewStatus(EffectViewStatus.Idle);
		});

		balloon.Open();
	}

	private void ShowBalloonResult()
	{
		// The first callback writes resultDescription into the balloon's
		// AccessoryCompositionBalloonController when one exists. The second shows the close button
		// ButtonViewDelay after opening. The third returns to Idle.
		balloon = Balloon.Create(balloonPivot, BalloonPrefab, UIWidget.Pivot.BottomLeft, (GameObject obj) =>
		{
			AccessoryCompositionBalloonController compositionBalloonController = obj.GetComponent<AccessoryCompositionBalloonController>();
			if (compositionBalloonController != null)
			{
				compositionBalloonController.SetResultText(resultDescription);
			}
		},
		(GameObject obj) =>
		{
			// 画面が開き終わったら、ディレイをいれて、ボタンを表示する
			TimeManager.Instance.Add(ButtonViewDelay, () =>
			{
				closeButton.gameObject.SetActive(true);
			});
		},
		() => { command.SetEffectViewStatus(EffectViewStatus.Idle); });

		balloon.Open();
	}

	private void PlayGreeting()
	{
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Voice.AccessoryGirl.PlayGreeting);
	}

	private void PlayBeginVoice()
	{
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Voice.AccessoryGirl.PlayBegin);
	}

	private void PlayResultVoice()
	{
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Voice.AccessoryGirl.PlayResult);
	}

	#endregion Effect

	/// <summary>
	/// Puts both thumbnails at depth 300. It also extends the close button's unlock wait by
	/// ButtonViewDelay, so input waits at least as long as the button's delayed appearance.
	/// </summary>
	private void Start()
	{
		foreach(var item in accessories)
		{
			item.SetDepth(AccessoryDepth);
		}

		closeButton.WaitUnlockTime += ButtonViewDelay;
	}
}
