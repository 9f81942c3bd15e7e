/*
 * Opens the pause popup through the stacked popup manager and fills it with the stage name,
 * mission icons and labels. Drop item information goes to the base confirm controller. The static
 * Open loads the prefab at PausePrefabPath, and its init callback finds this component and calls
 * Init. The close handler is passed through to the manager, and a further delegate closes the top
 * popup. OnClickRetire forwards to the stored retire handler, while the close and option buttons
 * go to the popup manager and the option popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalvezo.Common;
using System;

/// <summary>
/// ポーズ画面の表示や制御を行うクラス
/// </summary>
public class QuestUIPauseController : QuestUIConfirmBaseController
{
	private static readonly string PausePrefabPath = "Default/Prefabs/Quest/UI/PausePopup";

	[SerializeField]
	[ObjectLabel("ステージ名", typeof(UILabel))]
	private UILabel stageName;

	[SerializeField]
	[ObjectLabel("ミッションアイコン表示制御コンポーネント", typeof(QuestMissionIconView))]
	private QuestMissionIconView missionIconView;

	[SerializeField]
	private MissionLabelController missionLabelController;

	/// <summary>
	/// Set only in Init; while it is null, retiring does nothing.
	/// </summary>
	private System.Action retiredHanlder;

	private System.Action closeHandler;

	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="stageName">ステージ名</param>
	/// <param name="missions">ミッション一覧</param>
	/// <param name="info">ドロップアイテム情報</param>
	/// <param name="retiredHanlder">リタイア時イベント</param>
	/// <param name="closeHandler">クローズ時イベント</param>
	public static void Open(string stageName, Peldaria.IncentiveContent completeIncentive, List<Peldaria.QuestMission> missions, QuestDropItemManager.DropInfo info, System.Action retiredHanlder, System.Action<GameObject> closeHandler)
	{
		// Arguments are captured in the init delegate and applied only once the manager hands over
		// the created popup object.
		CustomStackPopupManager.Instance.Open(PausePrefabPath, delegate(GameObject popup)
            {
                var controller = popup.GetComponent<QuestUIPauseController>();
				controller.Init(stageName, completeIncentive, missions, info, retiredHanlder);
            }, closeHandler, delegate()
			{
				CustomStackPopupManager.Instance.Close();
			});
	}

	/// <summary>
	/// リタイアボタンを押した時の処理
	/// </summary>
	public void OnClickRetire()
	{
		if (retiredHanlder != null)
		{
			retiredHanlder();
		}
	}

	/// <summary>
	/// ミッションボタンを押した時の処理
	/// </summary>
	public void OnClickMisson()
	{
	}

	/// <summary>
	/// オプションボタンを押した時の処理
	/// </summary>
	public void OnClickOption()
	{
		QuestOptionPopupController.Open();
	}

	/// <summary>
	/// 閉じるボタンを押した時の処理
	/// </summary>
	public void OnClickClose()
	{
		CustomStackPopupManager.Instance.Close();
	}

	/// <summary>
	/// 初期化する
	/// </summary>
	/// <param name="stageName">ステージ名</param>
	/// <param name="missions">ミッション一覧</param>
	/// <param name="info">ドロップアイテム情報</param>
	/// <param name="retiredHanlder">リタイア時イベント</param>
	protected void Init(string stageName, Peldaria.IncentiveContent completeIncentive, List<Peldaria.QuestMission> missions, QuestDropItemManager.DropInfo info, System.Action retiredHanlder)
	{
		this.retiredHanlder = retiredHanlder;
		this.stageName.text = stageName;

		this.missionIconView.Initialize(completeIncentive, missions);

		this.missionLabelController.Init(missions);

		// Drop item display is left to the base class; only the stage and mission parts are set
		// here.
		base.Init(info);
	}
}
