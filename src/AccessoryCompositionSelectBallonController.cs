/*
 * Speech balloon on the selection screen that prompts for either the base or the material. Open
 * sets the text, records the real time and opens the balloon. Update closes it after 2.5 seconds.
 * A start time of 0 means no timer is running.
 */
using UnityEngine;
using Jalvezo.Common;

/// <summary>
/// アクセ合成選択画面の吹き出し制御
/// </summary>
public class AccessoryCompositionSelectBallonController : MonoBehaviour
{
	public enum BalloonType
	{
		Base,
		Material
	}

	private static readonly float ViewTime = 2.5f;

	/// <summary>
	/// Both prompts are translated once, when the class is initialised.
	/// </summary>
	private static readonly string SelectBaseText = Peldaria.Localizer.Translate(DictionaryKeys.Accessory.PromptSelectBase);

	private static readonly string SelectMaterialText = Peldaria.Localizer.Translate(DictionaryKeys.Accessory.PromptSelectMaterials);

	[ObjectLabel("セリフのラベル", typeof(UILabel))]
	[SerializeField]
	private UILabel label;

	private Balloon balloon;

	private float viewBeginTime;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init(Balloon balloon)
	{
		this.balloon = balloon;

		this.label.text = SelectBaseText;
	}

	/// <summary>
	/// 吹き出しを開く
	/// </summary>
	public void Open(BalloonType type)
	{
		switch (type)
		{
			case BalloonType.Base:
				label.text = SelectBaseText;
				break;
			case BalloonType.Material:
				label.text = SelectMaterialText;
				break;
			default:
				break;
		}

		// Real time is used, so the countdown ignores Time.timeScale.
		viewBeginTime = Time.realtimeSinceStartup;

		balloon.Open();
	}

	/// <summary>
	/// 指定の時間がたったら閉じる処理
	/// </summary>
	private void Update()
	{
		if (viewBeginTime != 0f)
		{
			if (Time.realtimeSinceStartup - viewBeginTime > ViewTime)
			{
				// Cleared before closing, so Close(false) is called only once per Open.
				viewBeginTime = 0f;
				balloon.Close(false);
			}
		}
	}
}
