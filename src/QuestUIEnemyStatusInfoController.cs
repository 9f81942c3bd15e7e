/*
 * Shows a balloon telling how the three attack types (knight, wizard, gunner) fare against an
 * enemy, and closes it by itself after a delay. Start sets the balloon's transition time, hooks
 * OnOpen to the balloon's open event and caches four translated words. SetEnemyData then sets each
 * label's word and colour from the enemy's efficiency values. closeTime holds a realtime deadline,
 * where zero means none: OnOpen sets it, OnClickInfo moves it to now, and Update closes the
 * balloon once the deadline has passed.
 */
using UnityEngine;
using Jalvezo.Common;
using Peldaria;

public class QuestUIEnemyStatusInfoController : MonoBehaviour
{
	[SerializeField]
	[ObjectLabel("アタッカー用ラベル", typeof(LocalizeLabel))]
	private LocalizeLabel knightStatusLabel;

	[SerializeField]
	[ObjectLabel("ウィザード用ラベル", typeof(LocalizeLabel))]
	private LocalizeLabel wizardStatusLabel;

	[SerializeField]
	[ObjectLabel("シューター用ラベル", typeof(LocalizeLabel))]
	private LocalizeLabel gunnerStatusLabel;

	[SerializeField]
	[ObjectLabel("拡縮制御コンポーネント", typeof(Balloon))]
	private Balloon balloon;

	// 拡縮の時間 
	private static readonly float TransitionTime = 0.15f;

	// 表示してから自動的に消えるまでの時間
	private static readonly float AutoCloseTime = 3.5f;

	/// <summary>
	/// Realtime deadline, in seconds since startup, at which Update closes the balloon; zero means
	/// no close is pending. Example: opened at 10.0 gives 13.5.
	/// </summary>
	private float closeTime = 0f;

	private string normalWord;
	private string weakWord;
	private string higherWord;
	private string protectedWord;

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		// Clears any pending deadline so the balloon is not closed before its open event sets a
		// fresh one.
		closeTime = 0;
		balloon.Open();
	}

	/// <summary>
	/// 属性情報をクリックした時の処理
	/// </summary>
	public void OnClickInfo()
	{
		// Moving the deadline to the current time makes Update close the balloon on its next
		// frame, as long as the value is not zero.
		closeTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// 敵の属性データを表示する
	/// </summary>
	/// <param name="enemy">Enemy.</param>
	public void SetEnemyData(QuestEnemyMaster enemy)
	{
		this.SwitchLabel(this.knightStatusLabel, enemy.efficient_knight);
		this.SwitchLabel(this.wizardStatusLabel, enemy.efficient_wizard);
		this.SwitchLabel(this.gunnerStatusLabel, enemy.efficient_gunner);
	}

	private void SwitchLabel(LocalizeLabel label, QuestEnemyAttributeEfficient trigger)
	{
		// A value other than these four leaves the label's text and colour as they were.
		switch (trigger)
		{
		case QuestEnemyAttributeEfficient.normal:
			label.SetText(this.normalWord);
			label.Label.color = Colors.Base.White;
			break;
		case QuestEnemyAttributeEfficient.higher:
			label.SetText(this.higherWord);
			label.Label.color = Colors.Base.Red;
			break;
		case QuestEnemyAttributeEfficient.weak:
			label.SetText(this.weakWord);
			label.Label.color = Colors.Base.Aqua;
			break;
		case QuestEnemyAttributeEfficient.protect:
			label.SetText(this.protectedWord);
			label.Label.color = Colors.Base.Gray;
			break;
		}
	}

	private void Close()
	{
		balloon.Close(false);
	}

	private void OnOpen(GameObject obj)
	{
		// Runs when the balloon reports it has opened, so the 3.5 second countdown starts after
		// the open transition rather than at Open.
		closeTime = Time.realtimeSinceStartup + AutoCloseTime;
	}

	// 開始 
	private void Start()
	{
		balloon.TransitionTime = QuestUIEnemyStatusInfoController.TransitionTime;
		balloon.OpenEvent = this.OnOpen;

		// The words are filled only here, so SetEnemyData depends on Start having run first.
		this.normalWord = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Quest.StatusNormal);
		this.weakWord = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Quest.StatusWeak);
		this.higherWord = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Quest.StatusHigher);
		this.protectedWord = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Quest.StatusProtected);
	}

	// 更新
	private void Update()
	{
		// Realtime is unaffected by Time.timeScale, so the countdown runs even while the game is
		// scaled to zero. Resetting to zero afterwards stops repeated Close calls.
		if (this.closeTime != 0 && Time.realtimeSinceStartup >= this.closeTime)
		{
			this.Close();
			this.closeTime = 0;
		}
	}
}
