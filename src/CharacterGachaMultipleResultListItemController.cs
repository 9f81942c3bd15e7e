/*
 * Builds and animates one result card in the multi-pull character gacha result list. Init must run
 * first: it stores the award and the parent scene controller, creates the thumbnail, and fills the
 * title, rarity and detail text. It also prepares one of four effect paths, chosen by whether the
 * award is new and whether its job rarity is 4 or more. A new award gets a gold or silver animated
 * effect loaded as a child of the card. A repeat award instead shows a gold or silver cover and
 * hides the thumbnail. ShowEffect later plays whichever path Init prepared, and SkipAnimation
 * forces every path straight to its finished look.
 */
using UnityEngine;
using System.Collections;
using Daughters;
using Jalvezo.Common;
using Peldaria;
using System.Collections.Generic;
using System.Linq;

public class CharacterGachaMultipleResultListItemController : MonoBehaviour {

	#region 定数

	/// <summary>トリガー名</summary>
	private static readonly string TriggerName = "gachaResult";

	/// <summary>ゴールドのエフェクトID</summary>
	private static readonly long GoldEffectId = 2020101040L;

	/// <summary>シルバーのエフェクトID</summary>
	private static readonly long SilverEffectId = 2020101030L;

	/// <summary>ゴールドのNEW演出のエフェクトID</summary>
	private static readonly long GoldNewEffectId = 2020101060L;

	/// <summary>シルバーのNEW演出エフェクトID</summary>
	private static readonly long SilverNewEffectId = 2020101050L;

	/// <summary>新規キャラのヘッダーカラー</summary>
	private static readonly Color Red = new Color(0.5764706f, 0.1254902f, 0.105882354f, 1f);

	/// <summary>新規ジョブのヘッダーカラー</summary>
	private static readonly Color Blue = new Color(0.1882353f, 0.42352942f, 0.5647059f, 1f);

	/// <summary>だぶり時のヘッダーカラー</summary>
	private static readonly Color Green = new Color(0.4117647f, 0.6313726f, 0.21176471f, 1f);

    #endregion 定数

    #region SerializeFields

	/// <summary>親のコントローラ</summary>
	private CharacterGachaMultipleEffectSceneController parentController;

    /// <summary>
    /// Shown in place of the thumbnail for repeat awards whose rarity is 4 or more; ShowEffect
    /// reads its active state to pick the gold band effect, so it must start inactive.
    /// </summary>
    [ObjectLabel("金帯エフェクト再生前表示", typeof(GameObject))]
	[SerializeField]
	private GameObject goldEffectCover;

	/// <summary>
	/// Silver counterpart of goldEffectCover, used for repeat awards with rarity below 4.
	/// </summary>
	[ObjectLabel("銀帯エフェクト再生前表示", typeof(GameObject))]
	[SerializeField]
	private GameObject silverEffectCover;

	/// <summary>
	/// Hidden for repeat awards until the band effect's completion callback or SkipAnimation turns
	/// it back on.
	/// </summary>
	[SerializeField]
	[ObjectLabel("サムネイルのコンテナ", typeof(GameObject))]
	private GameObject characterThumbnailContainer;

    [SerializeField]
    [ObjectLabel("サムネイルのコントローラ", typeof(CharacterThumbnailController))]
    private CharacterThumbnailController characterThumbnailController;

	[SerializeField]
    [ObjectLabel("ヘッダー帯のスプライト", typeof(UISprite))]
	private UISprite header;

	/// <summary>
	/// Init hides this in both branches; it only appears after a new effect's delayed callback or
	/// through SkipAnimation.
	/// </summary>
	[SerializeField]
	[ObjectLabel("NEWアイコン", typeof(GameObject))]
	private GameObject newIcon;

    [ObjectLabel("タイトル", typeof(UILabel))]
	[SerializeField]
	private UILabel titleLabel;

	[ObjectLabel("レアリティのコントローラ", typeof(RarityViewController))]
	[SerializeField]
	private RarityViewController rarityViewController;

	/// <summary>
	/// Filled only for new characters or new jobs; luckUpDetailLabel is filled only for repeats, so
	/// just one of the two gets text.
	/// </summary>
	[SerializeField]
    [ObjectLabel("獲得キャラ・ジョブ詳細説明", typeof(UILabel))]
	private UILabel noLuckUpDetailLabel;

	[ObjectLabel("ジョブ詳細説明(ジョブだぶり時)", typeof(UILabel))]
	[SerializeField]
	private UILabel luckUpDetailLabel;

	/// <summary>
	/// Root of the luck display, active only for repeat awards.
	/// </summary>
	[ObjectLabel("運UP表示のルート", typeof(GameObject))]
	[SerializeField]
	private GameObject luckUp;

	[SerializeField]
    [ObjectLabel("運の現在値", typeof(UILabel))]
	private UILabel luck;

	[SerializeField]
    [ObjectLabel("運の上昇値", typeof(UILabel))]
	private UILabel luckUpValue;

	#endregion SerializeFields

	#region private変数

	/// <summary>ゴールド演出のエフェクトオブジェクト</summary>
	private Animator goldNewEffect;

    /// <summary>シルバー演出のエフェクト</summary>
    private Animator silverNewEffect;

	/// <summary>アイテム報酬情報</summary>
	private CharacterGachaAwardInfo award;

	#endregion private変数

    #region publicメソッド

    /// <summary>
	/// 初期化
	/// </summary>
	public void Init(
        CharacterGachaMultipleEffectSceneController controller, 
		CharacterGachaAwardInfo award, 
        string title,
		string detailText)
	{
		// ShowEffect depends on these stored values; every effect path calls back into
		// parentController, so Init must precede ShowEffect and SkipAnimation.
		parentController = controller;
		this.award = award;

        #region サムネ絵
        // Creates a fresh thumbnail under the container. The added NGUI UIDragScrollView lets
        // drags that start on the card scroll the surrounding list.
        var controller_ = CharacterThumbnailController.Create(
            award.Character, 
            CharacterThumbnailController.ThumbnailType.Middle, 
            characterThumbnailContainer,
            true, 
            3);
        controller_.gameObject.AddComponent <UIDragScrollView>();
        controller_.HideText();
        #endregion サムネ絵

        #region タイトル
        titleLabel.text = title;
        #endregion タイトル

        #region レアリティ
        // The same job rarity decides gold versus silver below, with 4 or more counting as gold.
        rarityViewController.SetRarity(award.Character.CurrentJob.master.rarity);
        #endregion レアリティ

        #region エフェクトとNEWアイコン
        // NEWの場合再生するエフェクト決める
        if (award.IsNewCharacter || award.IsNewJob)
        {
            // ４つ星以上か
            if (award.Character.CurrentJob.master.rarity >= 4)
            {
                // The effect is parented to this card and kept as an Animator that stays idle
                // until ShowEffect sets its trigger; for example, a new job of rarity 5 gets the
                // gold NEW effect and rarity 3 gets silver.
                goldNewEffect = CreateNewEffect(GoldNewEffectId).GetComponent<Animator>();
            }
            else
            {
                silverNewEffect = CreateNewEffect(SilverNewEffectId).GetComponent<Animator>();
            }
        }
        else
        {
            // ４つ星以上か
            if (award.Character.CurrentJob.master.rarity >= 4)
            {
                // Repeat awards show a cover instead of the card art until the band effect
                // finishes.
                goldEffectCover.gameObject.SetActive(true);
            }
            else
            {
                silverEffectCover.gameObject.SetActive(true);
            }
            characterThumbnailContainer.SetActive(false);
        }
        #endregion エフェクトとNEWアイコン

        #region テキスト
        // NEWの場合キャラ・ジョブだぶり時ジョブ
        if (award.IsNewCharacter || award.IsNewJob)
        {
            noLuckUpDetailLabel.text = detailText;
            luckUp.SetActive(false);
            // The NEW icon is hidden even for new awards; the delayed callback in the NEW effect
            // paths shows it later.
            newIcon.SetActive(false);
        }
        else
        {
            luckUpDetailLabel.text = detailText;
            newIcon.SetActive(false);
            luckUp.SetActive(true);
            luck.text = award.Character.CurrentJob.luck.ToString();
            // Shows "0" when the job's luck already equals its rarity's max_luck, otherwise
            // award.LuckUpValue; for example, with max 100 and current luck 100 the label reads
            // "0" whatever LuckUpValue holds.
            luckUpValue.text = award.Character.CurrentJob.master.rarity_master.max_luck == award.Character.CurrentJob.luck ? "0" : award.LuckUpValue.ToString();
        }
        #endregion テキスト

        #region ヘッダーカラー
        SetHeaderColor(award);
        #endregion ヘッダーカラー

        // The filters check for UISprite and UILabel on each widget's own game object. Any widget
        // without one of them, such as a plain container widget, is disabled, so only sprite and
        // label widgets stay enabled.
        IEnumerable<UIWidget> widgetWithoutData = GetComponentsInChildren<UIWidget>()
            .Where(widget => widget.GetComponent<UISprite>() == null)
            .Where(widget => widget.GetComponent<UILabel>() == null);

        foreach (UIWidget widget in widgetWithoutData)
        {
            widget.enabled = false;
        }
	}

	/// <summary>
	/// ヘッダーカラーを設定する
	/// </summary>
	/// <param name="award">獲得キャラの報酬情報</param>
	public void SetHeaderColor(CharacterGachaAwardInfo award)
	{
		// A new character takes precedence: red even when the job is also new, blue only for a new
		// job on a known character, and green for a full repeat.
		if (award.IsNewCharacter)
		{
			header.color = Red;
		}
		else
		{
			if (award.IsNewJob)
			{
				header.color = Blue;
			}
			else
			{
				header.color = Green;
			}
		}
	}

	/// <summary>
	/// ヘッダーカラーを設定する
	/// </summary>
	public void SetHeaderColor(Color color)
	{
		// Lets callers override the color chosen from the award.
		header.color = color;
	}

	/// <summary>
	/// エフェクト再生
	/// </summary>
	public void ShowEffect()
	{
		// NEWアイコンか
		if (award.IsNewCharacter || award.IsNewJob)
		{
			// Init created at most one of the two NEW effects, so the null checks double as the
			// rarity choice; if neither exists, nothing plays.
			if (goldNewEffect != null)
			{
				ShowGoldNewEffect();
			}
			else if (silverNewEffect != null)
			{
				ShowSilverNewEffect();
			}
		}
		else
		{
			// ４つ星以上か
			if (goldEffectCover.gameObject.activeSelf)
			{
				ShowGoldEffect();
			}
			else if (silverEffectCover.gameObject.activeSelf)
			{
				ShowSilverEffect();
			}
		}
	}
	
	/// <summary>
	/// アニメーションをスキップする
	/// </summary>
	public void SkipAnimation()
	{
        // Resumes the gacha BGM before snapping the card to its final state.
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.ResumeGacha);

        // Hides both covers and any NEW effect and reveals the thumbnail, whichever path Init
        // chose; the NEW icon is shown only when a NEW effect existed.
        goldEffectCover.gameObject.SetActive(false);
		silverEffectCover.gameObject.SetActive(false);
		// newエフェクト無効化
		if (goldNewEffect != null)
		{
			goldNewEffect.gameObject.SetActive(false);
			newIcon.gameObject.SetActive(true);
		}
		if (silverNewEffect != null)
		{
			silverNewEffect.gameObject.SetActive(false);
			newIcon.gameObject.SetActive(true);
		}
		
		characterThumbnailContainer.gameObject.SetActive(true);
	}

    /// <summary>
    /// タッチ時
    /// </summary>
    public void OnTouchButton()
    {
    }

    #endregion publicメソッド

    #region privateメソッド

    /// <summary>
    /// 金帯のエフェクト再生
    /// </summary>
    private void ShowGoldEffect()
	{
        // The completion callback restores the card, while the parent's ShowStartResultList is
        // scheduled separately after a delay of 1 and does not wait for the effect to end.
        SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingleMultiResultGold);
        EffectManager.Instance.Play(
			EffectFileSystem.GetPrefabPath(ResourceFormat.Local, GoldEffectId),
			gameObject,
			Vector3.zero, () =>
			{
				// 全ての演出再生したらUI元に戻す
				goldEffectCover.gameObject.SetActive(false);
				characterThumbnailContainer.SetActive(true);
			}, true);

		TimeManager.Instance.Add(1, parentController.ShowStartResultList);
	}
	
	/// <summary>
	/// 銀帯のエフェクト再生
	/// </summary>
	private void ShowSilverEffect()
	{
        SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingleMultiResultSilver);
        EffectManager.Instance.Play(
			EffectFileSystem.GetPrefabPath(ResourceFormat.Local, SilverEffectId),
			gameObject,
			Vector3.zero, () =>
			{
				// 全ての演出再生したらUI元に戻す
				silverEffectCover.gameObject.SetActive(false);
				characterThumbnailContainer.SetActive(true);
			}, true);

		TimeManager.Instance.Add(1, parentController.ShowStartResultList);
	}

	/// <summary>
	/// NEWの金帯エフェクト
	/// </summary>
	private void ShowGoldNewEffect()
	{
        SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingleMultiResultGold);
        SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingleMultiResultNew);

        // Hands the effect object to the parent together with this card's world position before
        // triggering the animation.
        parentController.ToEffectContainer(goldNewEffect.gameObject, transform.position);
		goldNewEffect.SetTrigger(TriggerName);

		// newエフェクトを無効化
		TimeManager.Instance.Add(1, () =>
		{
			parentController.ShowSecondEffect();

			goldNewEffect.gameObject.SetActive(false);
			newIcon.SetActive(true);
		});
	}
	
	/// <summary>
	/// NEWの銀帯エフェクト
	/// </summary>
	private void ShowSilverNewEffect()
	{
        SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingleMultiResultSilver);
        SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingleMultiResultNew);

        // Same sequence as the gold NEW path, using the silver effect and jingle.
        parentController.ToEffectContainer(silverNewEffect.gameObject, transform.position);
		silverNewEffect.SetTrigger(TriggerName);

		// newエフェクトを無効化
		TimeManager.Instance.Add(1, () =>
		{
			parentController.ShowSecondEffect();

			silverNewEffect.gameObject.SetActive(false);
			newIcon.SetActive(true);
		});
	}

	/// <summary>
	/// newエフェクト作成
	/// </summary>
	private GameObject CreateNewEffect(long id)
	{
		// Loads the effect prefab for the given id with a short lifetime under the gacha category,
		// parented to this card.
		return PrefabLoader.Load(
			EffectFileSystem.GetPrefabPath(ResourceFormat.Local, id),
			LifeTimeEnum.Short,
			CategoryEnum.Gacha,
			transform);
	}
	
	/// <summary>
	/// 指定時間後に処理を実行する
	/// </summary>
	private void Delay(float time, System.Action action)
	{
		TimeManager.Instance.Add(time, action);
	}

	#endregion privateメソッド

	#region unityMessage

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
    }

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{	
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
	}

	#endregion unityMessage
}
