/*
 * Shows a singleton dialog that describes a unit's action skill and either asks whether to fire it
 * or explains why it cannot. Create loads the prefab under a parent and stores the single instance
 * hidden at zero scale; it must run before the static Open or Close, which read instance. Each
 * Open returns early while the dialog is visible, fills the texts through Init, picks the usable
 * or unusable layout, stores callbacks and scales the root up. validateMask stays active during
 * both scale transitions and also serves as IsTransition. Close is refused mid-transition, and
 * OnClose runs the stored close event before hiding.
 */
using UnityEngine;
using System;
using Jalvezo.Common;

public class QuestUISkillConfirmDialog : MonoBehaviour
{
	private static readonly string SkillDialogUIPrefabPath = "Default/Prefabs/Quest/UI/SkillDialog";

	// 必要パネル数ラベルプレフィックス 
	private static readonly string NeedPanelCountPrefix = "あと ";

	// 表示制御時間 
	private static readonly float TransitionTime = 0.18f;

	// スキル発動不能時のテキスト 
	private static readonly string SkillNotUseText = "スキルを発動できません";

	// 異常状態でスキル使用不可の場合のテキスト 
	private static readonly string SkillNotUseAbnormalStatusText = "スキル使用不能残り{0}ターン";

	// インスタンス 
	private static QuestUISkillConfirmDialog instance;

	// インスタンス 
	public static QuestUISkillConfirmDialog Instance
	{
		get { return instance; }
	}

	[ObjectLabel("ダイアログ自体のルートオブジェクト", typeof(GameObject))]
	[SerializeField]
	private GameObject rootObject;

	[ObjectLabel("スキル名のラベル", typeof(UILabel))]
	[SerializeField]
	private UILabel skillNameLabel;

	[SerializeField]
	[ObjectLabel("スキルの説明のラベル", typeof(UILabel))]
	private UILabel skillDescriptionLabel;

	[ObjectLabel("必要パネル数のラベル", typeof(UILabel))]
	[SerializeField]
	private UILabel needPanelLabel;

	[ObjectLabel("入力制限用のマスク", typeof(GameObject))]
	[SerializeField]
	private GameObject validateMask;

	[SerializeField]
	[ObjectLabel("パネル数最大のラベル", typeof(GameObject))]
	private GameObject maxLabel;

	[SerializeField]
	[ObjectLabel("スキルの種類のアイコン", typeof(SkillIconController))]
	private SkillIconController skillIcon;

	[ObjectLabel("スキル使用確認のラベル", typeof(UILabel))]
	[SerializeField]
	private UILabel confirmLabel;

	[ObjectLabel("スキル使用不能時のラベル", typeof(UILabel))]
	[SerializeField]
	private UILabel warningLabel;

	[SerializeField]
	[ObjectLabel("スキル発動ボタン", typeof(ButtonAction))]
	private ButtonAction skillInvokeButton;

	// ダイアログが表示されているか 
	public bool IsTransition
	{
		// True during scaling in and out, because BeginShow and BeginHide activate the mask and
		// only the transition-end callbacks clear it.
		get { return this.validateMask.activeSelf; }
	}

	// スキル発動ボタンの座標 
	public Vector3 InvokeButtonPosition
	{
		get
		{
			// Reads the static instance rather than this, and returns zero while the dialog is
			// hidden.
			if (!instance.rootObject.activeSelf)
			{
				return Vector3.zero;
			}
			return Jalvezo.Utils.Unity.GetNGUIScreenPosition(this.skillInvokeButton.GetComponentInChildren<UIRect>(), 640f);
		}
	}

	// 対象ユニット 
	private QuestCharacterUnit unit;

	// 回し成功時イベント 
	private System.Action positiveEvent;

	// 回し失敗時イベント 
	private System.Action negativeEvent;

	// クローズ時イベント 
	private System.Action closeEvent;

	// 開いているか 
	public bool IsShow
	{
		get { return rootObject.activeSelf; }
	}

	/// <summary>
	/// 作成
	/// </summary>
	/// <param name="parent">親オブジェクト</param>
	public static void Create(GameObject parent)
	{
		var go = Jalvezo.Utils.Unity.LoadPrefab(SkillDialogUIPrefabPath);
		Jalvezo.Utils.Unity.AddChild(parent, go);

		instance = go.GetComponent<QuestUISkillConfirmDialog>();
		instance.rootObject.transform.localScale = Vector3.zero;
		instance.rootObject.SetActive(false);
	}

	/// <summary>
	/// ダイアログを表示する（使用不能なダイアログ）
	/// </summary>
	/// <param name="unit">ユニット</param>
	/// <param name="panelCount">パネル数</param>
	/// <param name="isAbnormalStatus">異常時状態か</param>
	/// <param name="closeEvent">表示終了時のイベント</param>
	public static void Open(QuestCharacterUnit unit, int panelCount, bool isAbnormalStatus, System.Action closeEvent)
	{
		if (instance.rootObject.activeSelf)
		{
			return;
		}

		// With an abnormal status the remaining turns shown are the larger of the stun and seal
		// turns: stun 2 and seal 3 shows 3.
		string warningMessage = isAbnormalStatus ? string.Format(SkillNotUseAbnormalStatusText, Mathf.Max(unit.Data.StunStatus.turn, unit.Data.SealStatus.turn)) : SkillNotUseText;

        // Init must come before DisableUseSkill, which reads the unit that Init stores.
        instance.Init(unit);
		instance.DisableUseSkill(panelCount, warningMessage);

		// Clearing both events makes No fall back to Close and makes Yes do nothing.
		instance.positiveEvent = null;
		instance.negativeEvent = null;
		instance.closeEvent = closeEvent;
		instance.BeginShow();
	}

	/// <summary>
	/// ダイアログを表示する（発動できるダイアログ）
	/// </summary>
	/// <param name="unit">ユニット</param>
	/// <param name="positiveEvent">はいを押した際のイベント</param>
	/// <param name="negativeEvent">いいえを押した際のイベント</param>
	/// <param name="closeEvent">終了時イベント</param>
	public static void Open(QuestCharacterUnit unit, System.Action positiveEvent, System.Action negativeEvent, System.Action closeEvent)
	{
		if (instance.rootObject.activeSelf)
		{
			return;
		}

		instance.Init(unit);
		instance.EnableUseSkill();

		instance.positiveEvent = positiveEvent;
		instance.negativeEvent = negativeEvent;
		instance.closeEvent = closeEvent;
		instance.BeginShow();
	}

	/// <summary>
	/// はいを押した際の処理
	/// </summary>
	public void OnClickYes()
	{
		if (this.positiveEvent != null)
		{
			this.positiveEvent();
			// Dropping the close event after a yes means it does not run when this dialog later
			// closes. With no positive event, yes does nothing.
			this.closeEvent = null;
		}
	}

	/// <summary>
	/// いいえを押した際の処理
	/// </summary>
	public void OnClickNo()
	{
		if (this.negativeEvent != null)
		{
			this.negativeEvent();
		}
		else
		{
			// Without a negative event the dialog closes itself; with one, closing is left to that
			// handler.
			Close();
		}
	}

	/// <summary>
	/// 終了する
	/// </summary>
	public static void Close()
	{
		// A hidden or mid-transition dialog ignores Close, so a close asked for during the open
		// animation is dropped, not queued.
		if (!instance.rootObject.activeSelf || instance.IsTransition)
		{
			return;
		}

		instance.BeginHide();
	}

	/// <summary>
	/// スキルが使用出来ない場合の表示
	/// </summary>
	/// <param name="panelCount">パネル数</param>
	/// <param name="warnigMessage">エラーメッセージ</param>
	public void DisableUseSkill(int panelCount, string warnigMessage)
	{
		// Panels still needed: a trigger count of 10 with 7 panels gives 3, shown after the
		// prefix. A result of 0 or less shows the max label instead.
		int sub = this.unit.Data.ActionSkillTriggerCount - panelCount;

		this.skillInvokeButton.Enabled = false;
		this.confirmLabel.gameObject.SetActive(false);
		this.warningLabel.gameObject.SetActive(true);

		this.warningLabel.text = warnigMessage;

		this.maxLabel.gameObject.SetActive(sub <= 0);
		this.needPanelLabel.gameObject.SetActive(sub > 0);
		if (sub > 0)
		{
			this.needPanelLabel.text = NeedPanelCountPrefix + sub;
		}
	}

	/// <summary>
	/// 初期化。
	/// </summary>
	/// <param name="unit">ユニット</param>
	private void Init(QuestCharacterUnit unit)
	{
		this.unit = unit;

		this.skillNameLabel.text = unit.Data.ActionSkill.Name;
		this.skillDescriptionLabel.text = unit.Data.ActionSkill.SkillDescription;
		this.skillIcon.Init(unit.Data.ActionSkill);
	}
	
	/// <summary>
	/// スキルが使用出来る場合の表示
	/// </summary>
	private void EnableUseSkill()
	{
		this.skillInvokeButton.Enabled = true;
		this.confirmLabel.gameObject.SetActive(true);
		this.warningLabel.gameObject.SetActive(false);
		this.maxLabel.gameObject.SetActive(true);
		this.needPanelLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// 表示開始
	/// </summary>
	private void BeginShow()
	{
		rootObject.SetActive(true);
		validateMask.SetActive(true);

		// OnOpen clears the mask once the root reaches full scale, which ends the transition
		// state.
		Jalvezo.Common.TransitionManager.Instance.ScaleTo(rootObject, Vector3.one, TransitionTime, this.OnOpen);
		SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayYes);
	}

	/// <summary>
	/// 表示終了
	/// </summary>
	private void BeginHide()
	{
		validateMask.SetActive(true);

		Jalvezo.Common.TransitionManager.Instance.ScaleTo(rootObject, Vector3.zero, TransitionTime, this.OnClose);
	}

	/// <summary>
	/// 表示終了時
	/// </summary>
	private void OnOpen()
	{
		validateMask.SetActive(false);
	}

	/// <summary>
	/// 終了した時の処理
	/// </summary>
	private void OnClose()
	{
		// Runs the close event while the root is still active, so IsShow stays true inside it and
		// an Open called from it returns early.
		if (this.closeEvent != null)
		{
			this.closeEvent();
		}

		validateMask.SetActive(false);
		rootObject.SetActive(false);
	}
}
