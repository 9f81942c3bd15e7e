/*
 * Runs the quest options popup. Open shows the prefab through CustomStackPopupManager and keeps
 * the component in a static field. OnOpen then loads the current BGM, SE and voice volumes and the
 * assist switch states. Changes stay in assistStatus and the slider controllers until OnClickClose
 * saves volumes and assist status, unloads the character voice data and closes the popup.
 */
using UnityEngine;

/// <summary>
/// クエスト画面のオプションポップアップのコントローラ
/// </summary>
public class QuestOptionPopupController : MonoBehaviour
{
	/// <summary>シングルトンであるためPrefabの読込/newさせない対策</summary>
	static QuestOptionPopupController instance;

	/// <summary>BGM音量調整バー</summary>
	[SerializeField, ObjectLabel("BGMの音量調整バー", typeof(SoundVolumeController))]
	SoundVolumeController bgmController;

	/// <summary>SE音量調整バー</summary>
	[SerializeField, ObjectLabel("SEの音量調整バー", typeof(SoundVolumeController))]
	SoundVolumeController seController;

	/// <summary>音声の音量調整バー</summary>
	[SerializeField, ObjectLabel("音声の音量調整バー", typeof(SoundVolumeController))]
	SoundVolumeController voiceController;
	
	/// <summary>簡易ルートスイッチ</summary>
	[SerializeField, ObjectLabel("簡易ルート表示スイッチ", typeof(PushSwitchController))]
	PushSwitchController routingAssistSwitch;
	
	/// <summary>オールマイティ表示スイッチ</summary>
	[SerializeField, ObjectLabel("オールマイティ範囲表示スイッチ", typeof(PushSwitchController))]
	PushSwitchController almightyAssistSwitch;

	/// <summary>変更後AssistStatus</summary>
	int assistStatus = 0;
	
	/// <summary>PrefabのPath</summary>
	static readonly string PrefabPath = "Default/Prefabs/Quest/UI/QuestOptionPopup";
	
	/// <summary>
	/// Open
	/// </summary>
	public static void Open()
	{
		// カスタムスタックポップアップを利用して画面を開きます
		GameObject root = CustomStackPopupManager.Instance.Open (PrefabPath, _ => OnOpen());
		// OnOpen and Init dereference this static, so it must be set before the open callback
		// runs.
		instance = root.GetComponent<QuestOptionPopupController> ();

		// The sliders get a fixed start value here; Init later overwrites them with the saved
		// volumes.
		instance.bgmController.Init (0.0123f);
		instance.seController.Init (0.0123f);
		instance.voiceController.Init (0.0123f);
	}
	
	/// <summary>
	/// Open時
	/// </summary>
	public static void OnOpen()
	{
		// 各スライダをセットするとき
		instance.Init ();
	}
	
	/// <summary>クローズ押したとき</summary>
	public void OnClickClose()
	{
		// クローズするときには保存
        bgmController.Save();
		// Volumes and assist status are saved only when closing through this handler. Slider moves
		// and switch toggles before that stay local.
		seController.Save();
		voiceController.Save();

		// アシスト設定の保存
		QuestAssistManager.SaveAssistStatus (assistStatus);

		// 声のロード状態解除
		SoundBankManager.UnloadCharacterVoice();

		// クローズ
		CustomStackPopupManager.Instance.Close ();
	}
	
	/// <summary>簡易ルート変更したとき</summary>
	public void OnChangeRouting()
	{
		// 簡易ルートのISEnable状態を反転させる
		assistStatus ^= 1;
		// XOR flips bit 1, the routing flag: status 2 becomes 3, and the switch then shows the new
		// state.
		routingAssistSwitch.SetStatus(QuestAssistManager.IsEnableAssist (assistStatus, QuestAssistManager.AssistType.Routing));
	}

	/// <summary>オールマイティ押したとき</summary>
	public void OnChangeAlmighty()
	{
		// オールマイティのISEnable状態を反転させる
		assistStatus ^= 2;
		// XOR flips bit 2, the almighty flag: status 3 becomes 1.
		almightyAssistSwitch.SetStatus(QuestAssistManager.IsEnableAssist (assistStatus, QuestAssistManager.AssistType.Almighty));
	}

	/// <summary>
	/// AssistStatusとスライダ初期化
	/// </summary>
	void Init()
	{
		// 開きなおした時音声設定
		bgmController.Init (SoundManager.Instance.VolumeBgm/100.0f);
		// SoundManager volumes run from 0 to 100 and the sliders from 0 to 1, so a VolumeSe of 80
		// gives 0.8.
		seController.Init (SoundManager.Instance.VolumeSe/100.0f);
		voiceController.Init (SoundManager.Instance.VolumeVox/100.0f);
		// Plays an attack voice line as an audible sample whenever the voice slider reports a
		// change.
		voiceController.TestSoundEvent = () =>
		{
			CharacterVoiceManager.Instance.Play(CharacterVoiceManager.Events.Attack, 1);
		};


		// 開きなおした時のAssist状態を取得
		assistStatus = QuestAssistManager.Instance.AssistStatus;

		// スイッチ初期化
		routingAssistSwitch.SetStatus(QuestAssistManager.IsEnableAssist (assistStatus, QuestAssistManager.AssistType.Routing));
		// Both switches show the bits of the status just read from QuestAssistManager, so toggles
		// start from the saved state on every open.
		almightyAssistSwitch.SetStatus(QuestAssistManager.IsEnableAssist (assistStatus, QuestAssistManager.AssistType.Almighty));

		// キャラ声データのロード解除
		SoundBankManager.UnloadCharacterVoice ();
	}
}
