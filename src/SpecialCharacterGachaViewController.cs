/*
 * Drives the special character gacha top screen, showing one featured character at a time as a
 * pooled 3D model on a magic-circle effect, a 2D illustration and a status window.
 * InitializeTopView shows the character at the active index without animation, then Bind
 * subscribes to index changes and starts a coroutine. The coroutine watches the magic-circle
 * animation's normalized time, fades the status in at the midpoint, and after the end point asks
 * the scene command to advance the index. Each index change slides the circle root out to the
 * left, swaps the model and status, slides it back in from the right and restarts the coroutine,
 * while the 2D art slides on its own. The buttons open confirmation popups, scene changes or web
 * views.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using Jalvezo.Common;
using Jalvezo.Utils;
using Jackpot;
using Peldaria;

/// <summary>
/// スペシャル・ピックアップから、指定したガチャへ飛ぶVC
/// </summary>
public class SpecialCharacterGachaViewController : MonoBehaviour
{
    /// <summary>
    /// Supplies the ViewModel this class reads (active gacha, featured characters, active index)
    /// and the Command it calls to play gachas or advance the index.
    /// </summary>
    [ObjectLabel("SpecialCharacterGachaSceneController", typeof(SpecialCharacterGachaSceneController))]
    [SerializeField]
    private SpecialCharacterGachaSceneController sceneController;

    [SerializeField]
    [ObjectLabel("3Dのルート", typeof(GameObject))]
    private GameObject root3D;

    [ObjectLabel("3Dカメラ", typeof(Camera))]
    [SerializeField]
    private Camera camera3D;

    [ObjectLabel("3D背景", typeof(GameObject))]
    [SerializeField]
    private GameObject background;

    [ObjectLabel("魔法陣関連の演出のルート", typeof(GameObject))]
    [SerializeField]
    private GameObject magicCircleEffectRoot;

    /// <summary>
    /// The Animator on this object is read and written by MagicCircleAnimationSpeed and
    /// MagicCircleAnimationTime, and its progress paces the automatic character rotation.
    /// </summary>
    [ObjectLabel("魔法陣の演出", typeof(GameObject))]
    [SerializeField]
    private GameObject magicCircleEffect;

    [ObjectLabel("フィーチャーキャラクターのコンテナ", typeof(GameObject))]
    [SerializeField]
    private GameObject characterContainer;

    /// <summary>
    /// The local positions of the left and right points are the exit and entry targets for sliding
    /// magicCircleEffectRoot when the character changes.
    /// </summary>
    [SerializeField]
    [ObjectLabel("魔法陣線形補間の左端", typeof(GameObject))]
    private GameObject transitionLeftPoint;

    [ObjectLabel("魔法陣線形補間の右端", typeof(GameObject))]
    [SerializeField]
    private GameObject transitionRightPoint;

    static readonly long MagicCircleEffectId = 2080101010; //PUコンプリート
    static readonly long RarityFirstEffectId = 2080101020;  //PUガチャ段階1
    static readonly long RaritySecondEffectId = 2080101030; //PUガチャ段階2
    static readonly long RarityThirdEffectId = 2030101010; //特殊ガチャ

    [ObjectLabel("段階1のレアリティ演出のID", typeof(GameObject))]
    [SerializeField]
    private GameObject rarityFirstEffect;

    [ObjectLabel("段階2のレアリティ演出のID", typeof(GameObject))]
    [SerializeField]
    private GameObject raritySecondEffect;

    [ObjectLabel("段階3のレアリティ演出のID", typeof(GameObject))]
    [SerializeField]
    private GameObject rarityThirdEffect;

    /// <summary>
    /// Each slide uses half of this value, so the outgoing and incoming legs take 0.12 s each.
    /// </summary>
    static readonly float MoveTime = 0.24f;

    [SerializeField]
    [ObjectLabel("TOP画面のUI", typeof(GameObject))]
    private GameObject gachaTopView;

    [SerializeField]
    [ObjectLabel("テーブル", typeof(UITable))]
    private UITable table;

    /// <summary>
    /// When InitializeTopView is asked to adjust positions, this widget's screen position is
    /// projected into the 3D camera to place the circle and rarity effects.
    /// </summary>
    [SerializeField]
    [ObjectLabel("魔法陣演出のUI上の位置を決めるオブジェクト", typeof(UIWidget))]
    private UIWidget magicCircleCenter;

    /// <summary>
    /// The Animator state restarted at MagicCircleStartTime whenever a featured character is shown.
    /// </summary>
    static readonly string magicCircleStateName = "2020101050_01";

    static readonly float MagicCircleDefaultAnimationSpeed = 0.5f;

    static readonly float MagicCircleStartTime = 0.40f;
    static readonly float MagicCircleEndTime = 0.60f;
    /// <summary>
    /// The timings form a normalized-time window: the middle is 0.40 + (0.60 - 0.40) / 2 = 0.50.
    /// The routine fades the status in once the animation passes 0.50 and advances to the next
    /// character once it passes 0.60.
    /// </summary>
    static readonly float MagicCircleMiddleTime = MagicCircleStartTime + (MagicCircleEndTime - MagicCircleStartTime) / 2;

    [ObjectLabel("スクロールバー", typeof(UIScrollBar))]
    [SerializeField]
    private UIScrollBar scrollBar;

    [SerializeField]
    [ObjectLabel("スクロールビュー", typeof(UIScrollView))]
    private UIScrollView scrollView;

    [ObjectLabel("ジョブ名・キャラクター", typeof(UILabel))]
    [SerializeField]
    private UILabel characterJobName;

    [ObjectLabel("アタッカーのアイコン", typeof(UISprite))]
    [SerializeField]
    private UISprite attackerIcon;

    [ObjectLabel("ウィザードのアイコン", typeof(UISprite))]
    [SerializeField]
    private UISprite wizardIcon;

    [ObjectLabel("シューターのアイコン", typeof(UISprite))]
    [SerializeField]
    private UISprite shooterIcon;

    [SerializeField]
    [ObjectLabel("ステータスウィンドウ", typeof(UIWidget))]
    private UIWidget statusWindow;

    [SerializeField]
    [ObjectLabel("ステータスウィンドウのScrollView", typeof(UIScrollView))]
    private UIScrollView statusWindowScroller;

    [SerializeField]
    [ObjectLabel("レアリティの星表示", typeof(RarityViewController))]
    private RarityViewController rarityStars;

    [ObjectLabel("MAXのHP値", typeof(UILabel))]
    [SerializeField]
    private UILabel maxHP;

    [SerializeField]
    [ObjectLabel("MAXのATK値", typeof(UILabel))]
    private UILabel maxATK;

    [ObjectLabel("アクションスキル名", typeof(UILabel))]
    [SerializeField]
    private UILabel actionSkill;

    [ObjectLabel("アクションスキル説明", typeof(UILabel))]
    [SerializeField]
    private UILabel actionSkillDescription;

    [ObjectLabel("オートスキル名", typeof(UILabel))]
    [SerializeField]
    private UILabel autoSkill;

    [ObjectLabel("オートスキル説明", typeof(UILabel))]
    [SerializeField]
    private UILabel autoSkillDescription;

    [ObjectLabel("2D絵切り替えボタン", typeof(ButtonAction))]
    [SerializeField]
    private ButtonAction switchBtn;

    [ObjectLabel("キャラクター2D絵", typeof(Character2DView))]
    [SerializeField]
    private Character2DView character2dView;

    [SerializeField]
    [ObjectLabel("キャラクター2D絵Widget", typeof(UIWidget))]
    private UIWidget character2dWidget;

    /// <summary>
    /// Mirrors the component's enabled state so StartEffectRoutine does not start a coroutine while
    /// the object is inactive, which Unity refuses to do.
    /// </summary>
    private bool isDisable = false;

    static readonly int StarMaxCount = 6;

    /// <summary>
    /// Holds the running auto-advance coroutine so a restart can stop it first. It is set to null
    /// when the routine finishes.
    /// </summary>
    private IEnumerator effectRoutine = null;

    /// <summary>
    /// Set through Initialize. Only OnClickTicketGacha reads it; every other member uses
    /// sceneController.ViewModel.
    /// </summary>
    private SpecialCharacterGachaViewModel viewModel;

    static readonly int CarouselMaxCount = 10;

    static readonly float CrossFadeSec = 0.3f;

    [SerializeField]
    [ObjectLabel("イベガチャバナー", typeof(UITexture))]
    private UITexture eventBannerTexture;

    [ObjectLabel("ガチャイベ用背景", typeof(UITexture))]
    [SerializeField]
    private UITexture eventBackgroundTexture;

    /// <summary>
    /// White with zero alpha. IsVisibledStatus tests the status window's color against it.
    /// </summary>
    static readonly Color InvisibleStatusColor = new Color(1, 1, 1, 0);


    /// <summary>
    /// Calls GetComponent on every access. Setting the speed to 0 freezes the circle, which also
    /// stalls CreateEffectRoutine because it waits on the animation's time.
    /// </summary>
    private float MagicCircleAnimationSpeed
    {
        get { return magicCircleEffect.GetComponent<Animator>().speed; }
        set { magicCircleEffect.GetComponent<Animator>().speed = value; }
    }

    /// <summary>
    /// Progress through the current state on layer 0, compared against the MagicCircle timing
    /// thresholds.
    /// </summary>
    private float MagicCircleAnimationTime
    {
        get
        {
            return magicCircleEffect
                .GetComponent<Animator>()
                .GetCurrentAnimatorStateInfo(0)
                .normalizedTime;
        }
    }

    /// <summary>
    /// Only exact equality with InvisibleStatusColor counts as hidden, so a window partway through
    /// a fade reports as visible.
    /// </summary>
    private bool IsVisibledStatus
    {
        get
        {
            return statusWindow.color != InvisibleStatusColor;
        }
    }

    /// <summary>
    /// Call this before OnClickTicketGacha can be used, since that handler reads the stored model.
    /// </summary>
    public void Initialize(SpecialCharacterGachaViewModel viewModel)
    {
        this.viewModel = viewModel;
    }


    /// <summary>
    /// The initial character is shown directly before Bind subscribes, so the first display skips
    /// the slide animation. The table is repositioned and the scroll bar is reset to its start.
    /// </summary>
    public void InitializeTopView(bool adjustMagicCirclePosition = false)
    {
        gachaTopView.SetActive(true);
        magicCircleEffect.gameObject.SetActive(true);
        magicCircleCenter.gameObject.SetActive(true);

        if (adjustMagicCirclePosition)
        {
            var screenPos = Unity.GetNGUIScreenPosition(magicCircleCenter);
            // Keeps the circle's current local z so that only its screen placement changes. The
            // rarity effects get the same position so they overlap the circle.
            var pos = Unity.GetWorldPositionByNGUI(screenPos, camera3D, magicCircleEffect.transform.localPosition.z);
            magicCircleEffect.transform.localPosition = pos;

            rarityFirstEffect.transform.localPosition = pos;
            raritySecondEffect.transform.localPosition = pos;
            rarityThirdEffect.transform.localPosition = pos;
        }

        table.Reposition();
        scrollBar.value = 0;

        SetInitialFeatureCharacterModel();

        Bind();
    }

    /// <summary>
    /// Passes the active index as both the old and new index, so a model already in the container
    /// is returned to the pool under that character's key. The status window is made transparent,
    /// leaving the 2D art as the visible panel.
    /// </summary>
    public void SetInitialFeatureCharacterModel()
    {
        int initialIndex = sceneController.ViewModel.ActiveFeatureCharacterIndex.Value;
        SetFeatureCharacterModel(initialIndex, initialIndex);
        SetFeatureCharacter2D(initialIndex);
        SetFeatureCharacterStatus(initialIndex);
        SwitchStatusAndChara2D(false);
    }

    public void SetEventBannerButtonTexture(Texture2D texture)
    {
        eventBannerTexture.mainTexture = texture;
    }

    public void SetEventBackgroundTexture(Texture2D texture)
    {
        eventBackgroundTexture.mainTexture = texture;
    }

    public void Bind()
    {
        // The IsBinding check stops repeated Bind calls from subscribing the handler twice, which
        // would run every slide twice per index change.
        if (!sceneController.ViewModel.ActiveFeatureCharacterIndex.IsBinding(OnChangeActiveFeatureCharacter))
        {
            sceneController.ViewModel.ActiveFeatureCharacterIndex.Bind(OnChangeActiveFeatureCharacter);
        }     

        // Restarts the auto-advance cycle. A coroutine that is already running is stopped first.
        StartEffectRoutine();
    }

    public void OnClickCharacterSingleGacha()
    {
        // ActiveGachaTopInfo is null when no gacha matches ActiveGachaId. In that case an error
        // popup is shown instead of the purchase confirmation.
        if (sceneController.ViewModel.ActiveGachaTopInfo == null)
        {
            CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Gacha.ErrorCreateGachaNotExist), null, null, null);
            return;
        }

        var price = sceneController.ViewModel.ActiveGachaTopInfo.master.price;

        StoneUseConfirmPopupController.Open(
            Localizer.Translate(DictionaryKeys.Gacha.ConfirmSummon, price),
            price,
            () =>
            {
                // The play request is sent before the confirm popup closes, and only when the user
                // accepts.
                sceneController.Command.RequestCharacterSingleGachaPlay();
                StoneUseConfirmPopupController.Close();
            });
    }

    public void OnClickCharacterMultipleGacha()
    {
        if (sceneController.ViewModel.ActiveGachaTopInfo == null)
        {
            CommonPopup.Instance.Open(Localizer.Translate(DictionaryKeys.Gacha.ErrorCreateGachaNotExist), null, null, null);
            return;
        }

        // The confirmation text is formatted with both the bulk price and the bulk count.
        var price = sceneController.ViewModel.ActiveGachaTopInfo.master.bulk_price;
        var count = sceneController.ViewModel.ActiveGachaTopInfo.master.bulk_count;

        StoneUseConfirmPopupController.Open(
            Localizer.Translate(DictionaryKeys.Gacha.ConfirmSummonMultiple, price, count),
            price,
            () =>
            {
                sceneController.Command.RequestCharacterMultipleGachaPlay();
                StoneUseConfirmPopupController.Close();
            });
    }

    public void OnClickGoToAccessory()
    {
        SceneManager.GotoScene(SceneName.GachaSelect, new GachaSelectSceneController.SelectGachaParam(GachaSelectSceneController.Target.Accessory));
    }

    public void OnClickGoToCharacterGacha()
    {
        SceneManager.GotoScene(SceneName.GachaSelect, new GachaSelectSceneController.SelectGachaParam(GachaSelectSceneController.Target.Character));
    }

    public void OnClickTicketGacha()
    {
        List<GachaTopInfo> gachaTopInfos = viewModel.GachaTopInfoList;
        var popup = CustomStackPopupManager.Instance.Open(GachaTicketListPopupView.PrefabPath);
        // Only ticket_character gachas from the list given to Initialize appear in the ticket
        // popup.
        popup.GetComponent<GachaTicketListPopupView>().Initialize(gachaTopInfos.FindAll(g => g.master.gacha_type == GachaType.ticket_character));
    }

    public void OnClickPurchase()
    {
        StoneShopPopupManager.Instance.Open(null);
    }

    public void OnClickGachaRate()
    {
        WebViewManager.Instance.OpenGachaContent(sceneController.ViewModel.ActiveGachaId.Value);
    }

    public void OnClickGachaEventBanner()
    {
        // Takes the first special_character gacha in the list and opens its webview_id as the
        // banner page.
        string url = sceneController.ViewModel.GachaTopInfoList.Find(m => m.master.gacha_type == GachaType.special_character).master.webview_id;
        WebViewManager.Instance.Open(url);
    }

    public void OnClickSwitchBtn()
    {
        CrossFadeStatusAndChara2D(!IsVisibledStatus);
    }

    /// <summary>
    /// The container holds at most one model, at child 0. The model is returned to the pool under a
    /// key built from oldIndex (gender looked up by model_id, model id, job id), so oldIndex must
    /// name the character that is currently displayed. The new model is then taken from the pool,
    /// set to a fixed offset with a -15 degree tilt, given its voice and rarity effect, and the
    /// circle is replayed from 0.40 at the default speed.
    /// </summary>
    private void SetFeatureCharacterModel(int oldIndex, int newIndex)
    {
        //古いモデルを破棄
        if (characterContainer.transform.childCount != 0)
        {
            var character = sceneController.ViewModel.ActiveFeatureCharacters[oldIndex];
            var characterModelInfo = new CharacterModelInfo(
                sceneController.ViewModel.GenderMap[character.master.model_id],
                character.master.model_id,
                character.job_m.id
            );
            CharacterModelPoolManager.Instance.AddModel(characterModelInfo, CategoryEnum.Gacha, characterContainer.transform.GetChild(0).gameObject);
        }

        //プール内の新モデルをバインド、演出の適用
        var featureCharacter = sceneController.ViewModel.ActiveFeatureCharacters[newIndex];
        var featureCharacterModelInfo = new CharacterModelInfo(
            sceneController.ViewModel.GenderMap[featureCharacter.master.model_id],
            featureCharacter.master.model_id,
            featureCharacter.job_m.id
        );
        var current = CharacterModelPoolManager.Instance.MoveModel(
            featureCharacterModelInfo,
            CategoryEnum.Gacha,
            characterContainer,
            LayerMask.NameToLayer("3D"),
            LayerMask.NameToLayer("Unit")
        );
        current.transform.localPosition = new Vector3(0, 0.07f, 0);
        current.transform.localRotation = Quaternion.Euler(new Vector3(-15f, 0, 0));

        // Stops every voice before the new character's acquisition voice plays, so two voices
        // never overlap.
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopVoxAll);
        CharacterVoiceManager.Instance.Play(CharacterVoiceManager.Events.GetCharacter, featureCharacter.master.model_id);

        int rarity = featureCharacter.job_m.rarity;

        SwitchRarityEffects(rarity);

        // Restores the speed that MoveFeatureCharacterModel sets to 0 during the slide.
        MagicCircleAnimationSpeed = MagicCircleDefaultAnimationSpeed;
        magicCircleEffect
            .GetComponent<Animator>()
            .Play(magicCircleStateName, 0, MagicCircleStartTime);
    }

    /// <summary>
    /// Freezing the circle keeps CreateEffectRoutine from crossing its thresholds mid-slide. The
    /// root slides left for 0.12 s, is hidden, and gets the new status. It then jumps to the right
    /// point in 0.01 s, swaps the model, reappears, and slides to zero for 0.12 s. Finally the
    /// speed is restored and a new effect routine starts. The null checks stop the callbacks from
    /// touching objects destroyed while the tween ran.
    /// </summary>
    private void MoveFeatureCharacterModel(int oldIndex, int newIndex)
    {
        float beforeSpeed = magicCircleEffect.GetComponent<Animator>().speed;
        MagicCircleAnimationSpeed = 0;

        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideOut);
        TransitionManager.Instance.MoveTo(magicCircleEffectRoot, transitionLeftPoint.transform.localPosition, MoveTime / 2, () =>
        {
            // ここまで遷移した時点で白と魔法陣エフェクトが画面に映らないようにしておく
            if (magicCircleEffectRoot != null)
            {
                magicCircleEffectRoot.gameObject.SetActive(false);
            }

            if (magicCircleEffectRoot == null || transitionRightPoint == null)
            {
                return;
            }
            // 白をクリア状態に
            SwitchStatusAndChara2D(false);
            SetFeatureCharacterStatus(newIndex);
            SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlaySlideIn);
            // 右から出現させる演出のための遷移処理
            TransitionManager.Instance.MoveTo(magicCircleEffectRoot, transitionRightPoint.transform.localPosition, 0.01f, () =>
            {
                // 魔法陣エフェクトの入れ替え・演出の開始(文字を自動再生状態にすると出てくる位置は決まっているのでここで遷移演出に任せておく)
                if (magicCircleEffectRoot != null && magicCircleEffect != null)
                {
                    // Passes oldIndex so the outgoing model goes back to the pool under its own
                    // key.
                    SetFeatureCharacterModel(oldIndex, newIndex);
                    magicCircleEffectRoot.gameObject.SetActive(true);
                    magicCircleEffect
                        .GetComponent<Animator>()
                        .Play(magicCircleStateName, 0, MagicCircleStartTime);
                }

                if (magicCircleEffectRoot == null)
                {
                    return;
                }

                TransitionManager.Instance.MoveTo(magicCircleEffectRoot, Vector3.zero, MoveTime / 2, () =>
                {
                    if (magicCircleEffect != null)
                    {
                        MagicCircleAnimationSpeed = MagicCircleDefaultAnimationSpeed;
                    }
                    // The new routine measures from the replayed start at 0.40. StartEffectRoutine
                    // stops any routine still running.
                    StartEffectRoutine();
                });
            });
        });
    }

    private void SetFeatureCharacter2D(int index)
    {
        var character = sceneController.ViewModel.ActiveFeatureCharacters[index];
        character2dView.Load(character.CharaJobMaster);
    }

    /// <summary>
    /// The switch button stays disabled for the whole slide. For example, with an art width of 600
    /// the view moves to -600, jumps to +600, loads the new art, and slides back to 0, after which
    /// the switch is re-enabled.
    /// </summary>
    private void MoveFeatureCharacter2D(int index)
    {
        switchBtn.Enabled = false;
        Vector3 targetPos = new Vector3(-character2dView.Character2D.width, 0, 0);

        TransitionManager.Instance.MoveTo(character2dView.gameObject, targetPos, MoveTime / 2, () =>
        {
            if (character2dView == null)
            {
                return;
            }

            character2dView.transform.localPosition = -targetPos;
            SetFeatureCharacter2D(index);

            TransitionManager.Instance.MoveTo(character2dView.gameObject, Vector3.zero, MoveTime / 2, () =>
            {
                if (switchBtn == null)
                {
                    return;
                }
                switchBtn.Enabled = true;
            });
        });
    }

    /// <summary>
    /// Fills every status field from the featured character at the given index. The job name and
    /// character name are joined by two spaces.
    /// </summary>
    private void SetFeatureCharacterStatus(int index)
    {
        var character = sceneController.ViewModel.ActiveFeatureCharacters[index];
        var master = character.master;
        var job_m = character.job_m;
        var parameter = character.parameter;

        characterJobName.text = string.Format("{0}  {1}",
            character.JobModelMaster.Name,
            master.Name);
        rarityStars.SetRarity(job_m.rarity);

        int starWidth = rarityStars.transform.GetChild(0).GetComponent<UIWidget>().width;
        // Repositions the star grid after SetRarity changes the star count, so the stars stay laid
        // out in order.
        rarityStars.GetComponent<UIGrid>().Reposition();

        SwitchJobKindIcons(job_m.kind);

        maxHP.text = parameter.hp_max.ToString();
        maxATK.text = parameter.attack_max.ToString();
        actionSkill.text = parameter.ActionSkill.Name;
        actionSkillDescription.text = parameter.ActionSkill.SkillDescription;
        autoSkill.text = parameter.AutoSkill.Name;
        autoSkillDescription.text = parameter.AutoSkill.SkillDescription;
    }

    /// <summary>
    /// Exactly one icon shows for attacker, wizard or shooter. Any other kind shows none.
    /// </summary>
    private void SwitchJobKindIcons(JobKind kind)
    {
        attackerIcon.gameObject.SetActive(kind == JobKind.attacker);
        wizardIcon.gameObject.SetActive(kind == JobKind.wizard);
        shooterIcon.gameObject.SetActive(kind == JobKind.shooter);
    }

    /// <summary>
    /// Rarities 3, 4 and 5 each enable one effect. Any other value hides all three and logs an
    /// error.
    /// </summary>
    private void SwitchRarityEffects(int rarity)
    {
        rarityFirstEffect.gameObject.SetActive(rarity == 3);
        raritySecondEffect.gameObject.SetActive(rarity == 4);
        rarityThirdEffect.gameObject.SetActive(rarity == 5);

        if (rarity != 3 && rarity != 4 && rarity != 5)
        {
            Debug.LogError(string.Format("invalid rarity value. rarity = {0}", rarity));
        }
    }

    /// <summary>
    /// Switches at once without a fade. For example, true makes the window opaque white and passes
    /// true to the 2D view's color switch.
    /// </summary>
    private void SwitchStatusAndChara2D(bool visibleStatus)
    {
        if (visibleStatus)
        {
            statusWindow.color = Color.white;
        }
        else
        {
            statusWindow.color = InvisibleStatusColor;
        }

        bool switchColor = visibleStatus; // オリジナルの絵を表示した際には絵をグレーにする
        character2dView.SwitchColor(switchColor);
    }

    /// <summary>
    /// Fades over 0.3 s with the switch button disabled until the fade callback runs. Showing the
    /// status fades the window to white and the 2D widget to Colors.Base.Disable. Hiding it fades
    /// the window to transparent and the 2D widget to white.
    /// </summary>
    private void CrossFadeStatusAndChara2D(bool visibleStatus)
    {
        switchBtn.Enabled = false;

        if (visibleStatus)
        {
            // ステータスへのクロスフェード → UnitStatus用デフォルト絵へのクロスフェード
            UIFadeManager.Instance.StartFade(
                CrossFadeSec, 
                () => { switchBtn.Enabled = true; }, 
                new UIFadeManager.FadeInfo(statusWindow, Color.white),
                new UIFadeManager.FadeInfo(character2dWidget, Colors.Base.Disable)
            );
        }
        else
        {
            // ステータスから透明へのクロスフェード → 2d絵へのクロスフェード
            UIFadeManager.Instance.StartFade(
                CrossFadeSec,                
                () => { switchBtn.Enabled = true; }, 
                new UIFadeManager.FadeInfo(statusWindow, InvisibleStatusColor),
                new UIFadeManager.FadeInfo(character2dWidget, Color.white)
            ); 
        }
    }

    private void OnChangeActiveFeatureCharacter(object sender, PropertyChangedEventArgs<int> e)
    {
        // The model slide needs both indices for returning to the pool. The 2D slide needs only
        // the new one.
        MoveFeatureCharacterModel(e.OldValue, e.NewValue);
        MoveFeatureCharacter2D(e.NewValue);
    }


    private void StartEffectRoutine()
    {
        // While the object is disabled no coroutine is started. The cycle resumes the next time
        // Bind or a slide completion calls this method.
        if (isDisable)
        {
            return;
        }

        if (effectRoutine != null)
        {
            StopCoroutine(effectRoutine);
        }
        effectRoutine = CreateEffectRoutine();
        StartCoroutine(effectRoutine);
    }

    private void OnDisable()
    {
        isDisable = true;
    }

    private void OnEnable()
    {
        isDisable = false;
    }

    /// <summary>
    /// Enables the switch while the character is on show. Once the animation passes 0.50 the status
    /// is faded in if it is hidden. After 0.60 the routine waits until the status scroller is no
    /// longer being dragged, so the advance never interrupts a drag. It then asks the command to
    /// advance the index, and the resulting change reaches OnChangeActiveFeatureCharacter through
    /// the binding.
    /// </summary>
    private IEnumerator CreateEffectRoutine()
    {
        switchBtn.Enabled = true;

        while (MagicCircleAnimationTime <= MagicCircleMiddleTime)
        {
            yield return null;
        }

        if (!IsVisibledStatus)
        {
            CrossFadeStatusAndChara2D(true);
        }

        while (MagicCircleAnimationTime <= MagicCircleEndTime)
        {
            yield return null;
        }

        // ステータスがスクロール中な必要に応じて切り替える。
        while (statusWindowScroller.isDragging)
        {
            yield return null;
        }

        sceneController.Command.IncrActiveFeatureCharacterIndex();

        // The switch stays disabled until the slide's follow-up routine enables it again.
        switchBtn.Enabled = false;
        effectRoutine = null;
    }
}
