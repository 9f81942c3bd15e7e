/*
 * Gathers the quest's popup launches: the stone-paid continue confirmation, the retire
 * confirmations, the pause popup, a waiting-for-host popup and the error popups. Instance methods
 * take accept and deny callbacks and append closing steps with +=, so the popup closes after the
 * caller's own handler runs. The static error methods translate a dictionary key and share
 * OpenErrorPopup. Its callback loads the quest map and fades out all BGM.
 */
using UnityEngine;
using Jalvezo.Common;
using System;

/// <summary>
/// ポップアップ起動を実行するクラス
/// </summary>
public class QuestUIPopupCommand : MonoBehaviour
{
	// 継続要石使用ポップアッププレハブパス 
	private static readonly string ConfirmContinuePrefabPath = "Default/Prefabs/Quest/UI/ConfirmCountinuePopup";

	// 他の人の継続を待っている事をユーザーに表示する 
	private static readonly string WaitingContinuePrefabPath = "Default/Prefabs/UI/QuestMulti/WaitingContinuePopup";

	private static readonly string AreaNamePrefix = "area_name_";

	/// <summary>
	/// 要石使用プッポアップを開く
	/// </summary>
	/// <param name="acceptHandler">継続する場合のイベント</param>
	/// <param name="denyHandler">継続しない場合のイベント</param>
	public void ShowConfirmContinue(System.Action acceptHandler, System.Action denyHandler)
	{
		// Delegate combination builds a new delegate: the caller's handler runs first, then the
		// stone popup closes. A null acceptHandler yields just the close step.
		acceptHandler += () => StoneUseConfirmPopupController.Close();

		// 使用する要石の数 
		int count = QuestConstantManager.Instance.ContinueStoneCount;

		// The same stone count fills the translated message and is passed on to the popup.
		StoneUseConfirmPopupController.Open(Peldaria.Localizer.Translate(DictionaryKeys.Quest.ConfirmContinueUseStone, count), 
			count, acceptHandler, denyHandler);
	}

    /// <summary>
    /// リタイア時確認ポップアップ
    /// </summary>
    /// <param name="acceptHandler">リタイアする場合のイベント</param>
    /// <param name="denyHandler">リタイアしない場合のイベント</param>
    public void ShowConfirmRetired(QuestDropItemManager.DropInfo info, System.Action acceptHandler, System.Action denyHandler)
    {
        QuestUIConfirmRetiredController.Open(info, acceptHandler, denyHandler);
    }
	
    /// <summary>
    /// 最終確認ポップアップ
    /// </summary>
    /// <param name="acceptHandler">リタイアする場合のイベント</param>
    /// <param name="denyHandler">リタイアしない場合のイベント</param>
	public void ShowLastConfirmRetired(System.Action acceptHandler, System.Action denyHandler)
	{
		// Joins the warning and the question with a newline into a two-line message.
		string message = Peldaria.Localizer.Translate(DictionaryKeys.Quest.ContinueWarning) + "\n" + Peldaria.Localizer.Translate(DictionaryKeys.Quest.ConfirmContinue);

		var acceptAction = acceptHandler;
		var denyAction = denyHandler;

		// Accepting closes every stacked popup after the handler; declining closes only the top
		// one, this confirmation.
		acceptAction += () => CustomStackPopupManager.Instance.CloseAll();
		denyAction += () => CustomStackPopupManager.Instance.Close();

		// No is given first and Yes second; each button runs the combined action built above.
		CustomStackPopupManager.Instance.OpenCommonPopup().Initialize(message, new PopupButton(DictionaryKeys.Common.No, denyAction), new PopupButton(DictionaryKeys.Common.Yes, acceptAction));
	}

	/// <summary>
	/// ポーズポップアップを開く
	/// </summary>
	/// <param name="stageName">Stage name.</param>
	/// <param name="missions">Missions.</param>
	/// <param name="info">Info.</param>
	/// <param name="retiredHandler">Retired handler.</param>
	/// <param name="closeHandler">Close handler.</param>
	public void ShowPause(string stageName, Peldaria.IncentiveContent completeIncentive, System.Collections.Generic.List<Peldaria.QuestMission> missions, QuestDropItemManager.DropInfo info, System.Action retiredHandler, System.Action<GameObject> closeHandler)
	{
		QuestUIPauseController.Open(stageName, completeIncentive, missions, info, retiredHandler, closeHandler);
	}

	/// <summary>
	/// ホストプレイヤーの継続準備完了を待っている場合、それを表示する
	/// </summary>
	/// <param name="closeHandler">Close handler.</param>
	public void ShowWaitingForHostContinue(System.Action closeHandler)
	{
		// The open callback is empty because the prefab needs no setup. The close callback adapts
		// the manager's one-argument callback to the parameterless closeHandler and skips it when
		// it is null.
		CustomStackPopupManager.Instance.Open(WaitingContinuePrefabPath, delegate(GameObject go) {
		}, delegate(GameObject go) {
			if (closeHandler != null)
			{
				closeHandler(); 
			}
		}, null);
	}

	/// <summary>
	/// スタミナ不足の場合のエラーポップアップを表示する
	/// </summary>
	public static void ShowStaminaNotEnoughError()
	{
		OpenErrorPopup(Peldaria.Localizer.Translate(DictionaryKeys.Quest.StaminaNotEnoughError));
	}

    /// <summary>
    /// マルチでのみプレイ可能だが、シングルでプレイしようとした場合にエラーポップアップを表示する
    /// </summary>
    public static void ShowMultiplayOnlyErrorError()
    {
        OpenErrorPopup(Peldaria.Localizer.Translate(DictionaryKeys.Quest.MultiplayOnlyError));
    }

    /// <summary>
    /// スペシャルイベント未開催下でプレイしようとした場合にエラーポップアップを表示する
    /// </summary>
    public static void ShowSpecialEventNotOpenedError()
    {
        OpenErrorPopup(Peldaria.Localizer.Translate(DictionaryKeys.Quest.SpecialEventNotOpenedError));
    }

    /// <summary>
    /// アクセサリが上限に達している場合のエラーポップアップを表示する
    /// </summary>
    public static void ShowAccessoryIsFullError()
    {
        OpenErrorPopup(Peldaria.Localizer.Translate(DictionaryKeys.Quest.AccessoryIsFullError));
    }

	/// <summary>
	/// エラーポップアップを開く
	/// </summary>
	/// <param name="message">Message.</param>
	private static void OpenErrorPopup(string message)
	{
		((CommonPopup)SystemPopup.Instance).Open(message, null, delegate() {
			// Whenever the popup invokes this delegate, every error leads back to the quest map
			// scene and fades out all BGM.
			SceneManager.ForceLoadWithMenuSet(SceneName.QuestMap, null);
			SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopAllFadeOut);
		}, null);
	}
}
