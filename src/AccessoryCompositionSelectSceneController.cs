/*
 * Modal scene for choosing the base and material accessories. On awake it builds the view model
 * and the command, giving the command the upper, list and confirm controllers. It then initialises
 * and binds each controller, sets the initial sort and filter, and asks the command to fill the
 * list. Fade-in is allowed only after that, and the composition tutorial starts once the fade
 * ends. Escape backs out one step at a time.
 */
using UnityEngine;

using Jalvezo.Common;

/// <summary>
/// アクセサリ合成素材選択画面のシーンコントローラ
/// </summary>
public class AccessoryCompositionSelectSceneController : ModalSceneController
{
	/// <summary>
	/// ビュー
	/// </summary>
	[ObjectLabel("アクセ合成選択画面のView", typeof(AccessoryCompositionSelectView))]
	[SerializeField]
	private AccessoryCompositionSelectView view;

	/// <summary>
	/// 上部の制御
	/// </summary>
	[ObjectLabel("画面上部の制御コンポーネント", typeof(AccessoryCompositionSelectUpperController))]
	[SerializeField]
	private AccessoryCompositionSelectUpperController upperController;

	/// <summary>
	/// 選択用リスト
	/// </summary>
	[ObjectLabel("リストの制御コンポーネント", typeof(AccessoryCompositionListController))]
	[SerializeField]
	private AccessoryCompositionListController listController;

	/// <summary>
	/// 確認ポップアップ
	/// </summary>
	[SerializeField]
	[ObjectLabel("選択確認画面の制御コンポーネント", typeof(AccessoryCompositionSelectConfirmController))]
	private AccessoryCompositionSelectConfirmController confirmController;

	/// <summary>
	/// ソート変更ボタン
	/// </summary>
	[ObjectLabel("ソートボタンの制御コンポーネント", typeof(AccessorySortButtonViewController))]
	[SerializeField]
	private AccessorySortButtonViewController sortButtonController;

	private AccessoryCompositionSelectViewModel viewModel;

	private AccessoryCompositionSelectCommand command;

	/// <summary>
	/// シーン読み込み完了通知OS共通メソッド
	/// </summary>
	public static void SceneLoadEvent()
	{
		// Only raises the scene manager's ready-to-load flag.
		SceneManager.IsReadyLoad = true;
	}

	/// <summary>
	/// 初期化時に呼ばれる Jackpotのライフサイクルメソッドです
	/// </summary>
	protected override void OnAwake()
	{
		IsShowHeader = false;

		viewModel = new AccessoryCompositionSelectViewModel();
		command = new AccessoryCompositionSelectCommand(
			viewModel,
			upperController,
			listController,
			confirmController
		);

		view.Init(command);

		upperController.Init(view);
		upperController.Bind(viewModel);

		// Init comes before Bind because the list handlers index the cells that Init creates.
		listController.Init(view);
		listController.Bind(viewModel);

		// Sort and filter are set before the first list update, so the first fill already uses
		// Newest and All.
		InitSort();

		// リストの更新を促す
		command.UpdateList();

		// チュートリアルは更新したのちに行われるので、更新以前にフラグを変更すると遅い表示ですんなりとして不自然な感じが出る
		SceneManager.IsReadyFadeIn = true;
	}

	/// <summary>
	/// Escape時に呼ばれる Jackpotのライフサイクルメソッドです
	/// </summary>
	protected override void OnEscape()
	{
		// Escape first closes an open confirm popup, which also runs its deny action. Next, it
		// clears a selected base by repeating the base click. Only when neither applies does it
		// close the modal.
		if (confirmController.IsOpen)
		{
			confirmController.Close();
		}
		else if (upperController.Base != null)
		{
			view.OnClickBaseAccessory(upperController.Base);
		}
		else
		{
			CloseModal();
		}
	}

	/// <summary>
	/// フェードインが終わったタイミングで呼ばれる Jackpotのライフサイクルメソッド
	/// </summary>
	protected override void OnEndFade()
	{
		TutorialController.Instance.StartTutorial(Peldaria.TutorialType.accessory_composition);
	}

	/// <summary>
	/// ソート処理のバインド登録
	/// </summary>
	private void InitSort()
	{
		// The sort button is subscribed before Newest is assigned, so it is already bound when the
		// initial value is set.
		viewModel.CurrentSortType.Bind(sortButtonController.OnChangedSortType);

		viewModel.CurrentSortType.Value = AccessorySortUtil.Type.Newest;
		viewModel.CurrentWhereType.Value = AccessoryWhereUtil.Type.All;

	}
}
