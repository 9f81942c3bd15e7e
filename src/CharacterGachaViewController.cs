/*
 * Runs the character gacha top screen as a looping carousel of featured characters. Each character
 * is shown as a 3D model behind a magic-circle animation, a 2D illustration and a status window. A
 * coroutine polls the circle animator's normalized time: past the midpoint it cross-fades the
 * status window in, and after the end and any status drag it asks the scene command to advance the
 * active feature index. The index property is bound to OnChangeActiveFeatureCharacter, which
 * slides the circle and the 2D art out and back while swapping model, status and art. The last
 * step of that slide restarts the coroutine, which closes the loop. The remaining handlers open
 * purchase confirmations, scene changes, popups and the rate web view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jackpot;
using Peldaria;

public class CharacterGachaViewController : MonoBehaviour {
    [SerializeField, ObjectLabel("CharacterGachaSceneController", typeof(CharacterGachaSceneController))]
    CharacterGachaSceneController sceneController;

    [SerializeField, ObjectLabel("3Dのルート", typeof(GameObject))]
    GameObject root3D;

    [SerializeField, ObjectLabel("3Dカメラ", typeof(Camera))]
    Camera camera3D;

    [SerializeField, ObjectLabel("3D背景", typeof(GameObject))]
    GameObject background;

    [SerializeField, ObjectLabel("魔法陣関連の演出のルート", typeof(GameObject))]
    GameObject magicCircleEffectRoot;

    [SerializeField, ObjectLabel("魔法陣の演出", typeof(GameObject))]
    GameObject magicCircleEffect;

    [SerializeField, ObjectLabel("フィーチャーキャラクターのコンテナ", typeof(GameObject))]
    GameObject characterContainer;

    [SerializeField, ObjectLabel("魔法陣線形補間の左端", typeof(GameObject))]
    GameObject transitionLeftPoint;

    [SerializeField, ObjectLabel("魔法陣線形補間の右端", typeof(GameObject))]
    GameObject transitionRightPoint;

    [SerializeField, ObjectLabel("段階1のレアリティ演出のID", typeof(GameObject))]
    GameObject rarityFirstEffect;

    [SerializeField, ObjectLabel("段階2のレアリティ演出のID", typeof(GameObject))]
    GameObject raritySecondEffect;

    [SerializeField, ObjectLabel("段階3のレアリティ演出のID", typeof(GameObject))]
    GameObject rarityThirdEffect;

    [SerializeField, ObjectLabel("TOP画面のUI", typeof(GameObject))]
    GameObject gachaTopView;

    [SerializeField, ObjectLabel("テーブル", typeof(UITable))]
    UITable table;

    [SerializeField, ObjectLabel("魔法陣演出のUI上の位置を決めるオブジェクト", typeof(UIWidget))]
    UIWidget magicCircleCenter;

    [SerializeField, ObjectLabel("スクロールバー", typeof(UIScrollBar))]
    UIScrollBar scrollBar;

    [SerializeField, ObjectLabel("スクロールビュー", typeof(UIScrollView))]
    UIScrollView scrollView;

    [SerializeField, ObjectLabel("ジョブ名・キャラクター", typeof(UILabel))]
    UILabel characterJobName;

    [SerializeField, ObjectLabel("アタッカーのアイコン", typeof(UISprite))]
    UISprite attackerIcon;

    [SerializeField, ObjectLabel("ウィザードのアイコン", typeof(UISprite))]
    UISprite wizardIcon;

    [SerializeField, ObjectLabel("シューターのアイコン", typeof(UISprite))]
    UISprite shooterIcon;

    [SerializeField, ObjectLabel("ステータスウィンドウ", typeof(UIWidget))]
    UIWidget statusWindow;

    [SerializeField, ObjectLabel("ステータスウィンドウのScrollView", typeof(UIScrollView))]
    UIScrollView statusWindowScroller;

    [SerializeField, ObjectLabel("レアリティの星表示", typeof(RarityViewController))]
    RarityViewController rarityStars;

    [SerializeField, ObjectLabel("MAXのHP値", typeof(UILabel))]
    UILabel maxHP;

    [SerializeField, ObjectLabel("MAXのATK値", typeof(UILabel))]
    UILabel maxATK;

    [SerializeField, ObjectLabel("アクションスキル名", typeof(UILabel))]
    UILabel actionSkill;

    [SerializeField, ObjectLabel("アクションスキル説明", typeof(UILabel))]
    UILabel actionSkillDescription;

    [SerializeField, ObjectLabel("オートスキル名", typeof(UILabel))]
    UILabel autoSkill;

    [SerializeField, ObjectLabel("オートスキル説明", typeof(UILabel))]
    UILabel autoSkillDescription;

    [SerializeField, ObjectLabel("2D絵切り替えボタン", typeof(Jalvezo.Common.ButtonAction))]
    Jalvezo.Common.ButtonAction switchBtn;

    [SerializeField, ObjectLabel("キャラクター2D絵", typeof(Jalvezo.Common.Character2DView))]
    Jalvezo.Common.Character2DView character2dView;

    [SerializeField, ObjectLabel("キャラクター2D絵Widget", typeof(UIWidget))]
    UIWidget character2dWidget;

    [SerializeField, ObjectLabel("イベント召喚ボタン", typeof(GameObject))]
    GameObject specialGachaButton;

    static readonly long MagicCircleEffectId = 2080101010L;
    static readonly long RarityFirstEffectId = 2080101020L;
    static readonly long RaritySecondEffectId = 2080101030L;
    static readonly long RarityThirdEffectId = 2030101010L;
    /// <summary>
    /// Full slide duration: each half of a slide (out, then in) uses MoveTime / 2 = 0.12 seconds.
    /// </summary>
    static readonly float MoveTime = 0.24f; // a time that magic circle move

    static readonly string magicCircleStateName = "2020101050_01";  // 魔法陣の内部ステート名。時間制御に使う
    static readonly float MagicCircleDefaultAnimationSpeed = 0.5f;   // 魔法陣の通常再生スピードに使う係数
    static readonly float MagicCircleStartTime = 0.4f;  // 魔法陣の演出が始まる時間。この時間になったらキャラを切り替える
    static readonly float MagicCircleEndTime = 0.6f; // 魔法陣の演出が終わる時間。この時間になったらキャラ名と魔法陣の移動も開始する
    /// <summary>
    /// Works out to 0.4 + (0.6 - 0.4) / 2 = 0.5, the normalized time at which the coroutine fades
    /// the status window in.
    /// </summary>
    static readonly float MagicCircleMiddleTime = MagicCircleStartTime + (MagicCircleEndTime - MagicCircleStartTime) / 2f;

    static readonly int StarMaxCount = 6;
    static readonly int CarouselMaxCount = 10;
    static readonly float CrossFadeSec = 0.3f;
    /// <summary>
    /// White with zero alpha. IsVisibledStatus compares colors exactly, so hiding the status window
    /// must set this value and no other; both the instant switch and the fade target use it.
    /// </summary>
    static readonly Color InvisibleStatusColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// Set by OnDisable and cleared by OnEnable; StartEffectRoutine does nothing while it is true.
    /// </summary>
    bool isDisable = false;

    /// <summary>
    /// Holds the running cycle so a restart can stop the previous one first; the coroutine sets it
    /// back to null when it finishes.
    /// </summary>
    System.Collections.IEnumerator effectRoutine;

    /// <summary>
    /// Reads and writes the Animator on every access; setting 0 freezes the circle so its
    /// normalized time stops advancing.
    /// </summary>
    float MagicCircleAnimationSpeed {
        get { return magicCircleEffect.GetComponent<Animator>().speed; }
        set { magicCircleEffect.GetComponent<Animator>().speed = value; }
    }

    /// <summary>
    /// <para>魔法陣の演出の現在の割合を取得する</para>
    /// <para>0以下で演出開始、1以上かつ再生速度が0（=停止中）で演出終了</para>
    /// </summary>
    float MagicCircleAnimationTime {
        // Read from layer 0 only; the coroutine compares this against MagicCircleMiddleTime and
        // MagicCircleEndTime.
        get { return magicCircleEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime; }
    }

    bool IsVisibledStatus {
        // Any status color other than exactly InvisibleStatusColor counts as visible, including a
        // fade that is partway done.
        get { return statusWindow.color != InvisibleStatusColor; }
    }

    GachaViewModel viewModel;

    public void Initialize(GachaViewModel viewModel) {
        this.viewModel = viewModel;
    }

    /// <summary>
    /// Can be called again when returning to this screen, so every element it shows is reactivated
    /// here rather than assumed active.
    /// </summary>
    public void InitializeTopView(bool adjustMagicCirclePosition = false) {
        // SpecialGachaを回して戻ってきた場合に必要
        gachaTopView.SetActive(true);
        magicCircleEffect.gameObject.SetActive(true);
        magicCircleCenter.gameObject.SetActive(true);
        if (adjustMagicCirclePosition) {
            // 魔法陣位置補正
            Vector3 localPos = Jalvezo.Utils.Unity.GetWorldPositionByNGUI(
                Jalvezo.Utils.Unity.GetNGUIScreenPosition(magicCircleCenter, 640f),
                camera3D, magicCircleEffect.transform.localPosition.z, 640f);
            // The anchor widget's NGUI screen position is mapped into world space for camera3D at
            // the circle's current z; the same 640 value is passed to both conversions. The circle
            // and all three rarity effects share the result so they stay stacked.
            magicCircleEffect.transform.localPosition = localPos;
            rarityFirstEffect.transform.localPosition = localPos;
            raritySecondEffect.transform.localPosition = localPos;
            rarityThirdEffect.transform.localPosition = localPos;
        }

        // The list is laid out and scrolled to the top before the first character and the binding
        // are set up; Bind also starts the effect cycle.
        table.Reposition();
        scrollBar.value = 0f;
        SetInitialFeatureCharacterModel();
        Bind();
    }

    /// <summary>
    /// 最初に出るフィーチャーキャラを指定する
    /// </summary>
    public void SetInitialFeatureCharacterModel() {
        // Starts from whatever index the view model already holds, not from zero.
        var initialFeatureCharacterIndex = sceneController.ViewModel.ActiveFeatureCharacterIndex.Value;
        // Old and new index are the same here, so any model already in the container goes back to
        // the pool under this same character's key before it is pulled out again.
        SetFeatureCharacterModel(initialFeatureCharacterIndex, initialFeatureCharacterIndex);
        SetFeatureCharacter2D(initialFeatureCharacterIndex);
        SetFeatureCharacterStatus(initialFeatureCharacterIndex);
        // The status window starts fully transparent; the coroutine fades it in at the circle's
        // midpoint.
        SwitchStatusAndChara2D(false);
    }

    public void Bind() {
        // The IsBinding check keeps repeated InitializeTopView calls from adding the handler
        // twice, which would run every slide transition twice per index change.
        if (!sceneController.ViewModel.ActiveFeatureCharacterIndex.IsBinding(OnChangeActiveFeatureCharacter)) {
            sceneController.ViewModel.ActiveFeatureCharacterIndex.Bind(OnChangeActiveFeatureCharacter);
        }
        // Stops any cycle already running before starting a fresh one.
        StartEffectRoutine();
    }

    #region 各ボタンコールバック

    public void OnClickCharacterSingleGacha() {
        // Without an active gacha there is no price to show, so an error popup is opened instead
        // of the confirmation.
        if (sceneController.ViewModel.ActiveGachaTopInfo == null) {
            CommonPopup.Instance.Open(
                Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.ErrorCreateGachaNotExist),
                null, null, null
            );
            return;
        }

        // During the tutorial the price shown and passed to the confirmation popup is 0; the play
        // request itself carries no price.
        var price = (TutorialController.Instance.IsStartedTutorial)
            ? 0
            : sceneController.ViewModel.ActiveGachaTopInfo.master.price;
        StoneUseConfirmPopupController.Open(
            Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.ConfirmSummon, price),
            price,
            () => {
                // The play request is sent before the confirmation popup is closed.
                sceneController.Command.RequestCharacterSingleGachaPlay();
                StoneUseConfirmPopupController.Close();
            },
            null);
    }

    public void OnClickCharacterMultipleGacha() {
        if (sceneController.ViewModel.ActiveGachaTopInfo == null) {
            CommonPopup.Instance.Open(
                Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.ErrorCreateGachaNotExist),
                null, null, null
            );
            return;
        }

        // Both the bulk price and the bulk count are filled into the confirmation text, e.g. price
        // 3000 and count 10.
        var price = sceneController.ViewModel.ActiveGachaTopInfo.master.bulk_price;
        var count = sceneController.ViewModel.ActiveGachaTopInfo.master.bulk_count;
        StoneUseConfirmPopupController.Open(
            Localizer.Translate(Jalvezo.Common.DictionaryKeys.Gacha.ConfirmSummonMultiple, price, count),
            price,
            () => {
                sceneController.Command.RequestCharacterMultipleGachaPlay();
                StoneUseConfirmPopupController.Close();
            },
            null);
    }

    /// <summary>
    /// 装備品ガチャへ遷移
    /// </summary>
    public void OnClickGoToAccessory() {
        SceneManager.GotoScene(SceneName.GachaSelect, new GachaSelectSceneController.SelectGachaParam(GachaSelectSceneController.Target.Accessory), false);
    }

    public void OnClickGoToEventGacha() {
        SceneManager.GotoScene(SceneName.GachaSelect, new GachaSelectSceneController.SelectGachaParam(GachaSelectSceneController.Target.Special), false);
    }

    public void OnClickTicketGacha() {
        // Uses the view model passed to Initialize, not the scene controller's, so Initialize must
        // have run first; only ticket_character entries are passed to the popup.
        var ticketGachaList = viewModel.GachaTopInfoList;
        CustomStackPopupManager.Instance.Open(GachaTicketListPopupView.PrefabPath, null)
            .GetComponent<GachaTicketListPopupView>().Initialize(
                    ticketGachaList.FindAll(g => g.master.gacha_type == GachaType.ticket_character));
    }

    public void OnClickPurchase() {
        StoneShopPopupManager.Instance.Open(null);
    }

    public void OnClickGachaRate() {
        WebViewManager.Instance.OpenGachaContent(sceneController.ViewModel.ActiveGachaId.Value);
    }

    public void OnClickSwitchBtn() {
        // Toggles by the current status color: if the status window is transparent it fades in,
        // otherwise it fades out.
        CrossFadeStatusAndChara2D(!IsVisibledStatus);
    }

    #endregion

    /// <summary>
    /// ガチャ追加を想定した、イベントガチャボタンの表示設定
    /// </summary>
    /// <param name="isOpenSpecial"> trueの場合、ボタンを表示 </param>
    public void SwitchDisplaySpecialGachaButton(bool isOpenSpecial) {
        specialGachaButton.SetActive(isOpenSpecial);
    }

    #region キャラクター3Dモデル操作

    /// <summary>
    /// 魔法陣の裏にキャラクターを作成する
    /// </summary>
    void SetFeatureCharacterModel(int oldIndex, int newIndex) {
        // When the container holds a model, child 0 is handed back to the pool. The key is built
        // from the old index's gender, model id and job id, the same fields used below to fetch
        // the new model.
        if (characterContainer.transform.childCount != 0) {
            // 旧キャラクターモデルを破棄
            // ※再登場する可能性のある業は、その時のアニメーション状態を保つ必要があるので、明示的に破棄
            var beforeCharacter = sceneController.ViewModel.ActiveFeatureCharacters[oldIndex];
            var beforeCharacterModelInfo = new CharacterModelInfo(
                sceneController.ViewModel.GenderMap[beforeCharacter.master.model_id],
                beforeCharacter.master.model_id,
                beforeCharacter.job_m.id,
                false);
            CharacterModelPoolManager.Instance.AddModel(
                    beforeCharacterModelInfo,
                    Daughters.CategoryEnum.Gacha,
                    characterContainer.transform.GetChild(0).gameObject);
        }

        // 新キャラのモデルを登場させる
        var afterCharacter = sceneController.ViewModel.ActiveFeatureCharacters[newIndex];
        var afterCharacterModelInfo = new CharacterModelInfo(
            sceneController.ViewModel.GenderMap[afterCharacter.master.model_id],
            afterCharacter.master.model_id,
            afterCharacter.job_m.id,
            false);
        // The pooled model is moved under characterContainer with both layer values passed
        // through, then offset slightly upward and tilted -15 degrees on x.
        var obj = CharacterModelPoolManager.Instance.MoveModel(afterCharacterModelInfo,
            Daughters.CategoryEnum.Gacha, characterContainer, LayerMask.NameToLayer("3D"), LayerMask.NameToLayer("Unit"));
        obj.transform.localPosition = new Vector3(0f, 0.07f, 0);
        obj.transform.localRotation = Quaternion.Euler(-15f, 0f, 0f);

        // All voices are stopped first so the previous character's line does not overlap the new
        // one.
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.System.StopVoxAll);
        CharacterVoiceManager.Instance.Play(CharacterVoiceManager.Events.GetCharacter, afterCharacter.master.model_id);

        var rarity = afterCharacter.job_m.rarity;
        // The rarity comes from the job, not the character master.
        SwitchRarityEffects(rarity);

        MagicCircleAnimationSpeed = MagicCircleDefaultAnimationSpeed;
        // Restarts the circle at normalized time 0.4 at the default speed, so the coroutine's
        // waits at 0.5 and 0.6 begin from a known point.
        magicCircleEffect.GetComponent<Animator>().Play(magicCircleStateName, 0, MagicCircleStartTime);
    }

    void MoveFeatureCharacterModel(int oldIndex, int newIndex) {
        // Freezing the circle keeps its animation from advancing while it slides off and back on.
        MagicCircleAnimationSpeed = 0f;  // アニメーションを止める

        // 魔法陣を左に退場させる
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlaySlideOut);
        // Runs as a chain of callbacks. The circle slides left in 0.12 seconds and is hidden, the
        // status is swapped, and the circle jumps right in 0.01 seconds. The model is then swapped
        // and replayed, and the circle slides back to zero in 0.12 seconds. Finally the speed is
        // restored and the cycle restarts. The null checks stop the chain once Unity objects have
        // been destroyed mid-transition.
        Jalvezo.Common.TransitionManager.Instance.MoveTo(magicCircleEffectRoot, transitionLeftPoint.transform.localPosition, MoveTime / 2f, () => {
                if (magicCircleEffectRoot != null) {
                    // 魔法陣非表示ここから3D非表示まで間がある。レアリティElementはDestroyしてないのにパーティクル残ってしまっているので、ここでやってしまう
                    magicCircleEffectRoot.gameObject.SetActive(false);
                }
                // If the scene was torn down during the first slide, the remaining steps are
                // skipped.
                if (magicCircleEffectRoot == null || transitionRightPoint == null) {
                    return;
                }

                // キャラ表示も裏に回す
                SwitchStatusAndChara2D(false);
                // The status is hidden and refilled while the circle is off screen, so the new
                // text never appears over the old character.
                SetFeatureCharacterStatus(newIndex); // キャラ名を切り替える
                SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlaySlideIn);
                // 魔法陣を右に登場させる
                Jalvezo.Common.TransitionManager.Instance.MoveTo(magicCircleEffectRoot, transitionRightPoint.transform.localPosition, 0.01f, () => {
                        // 3Dキャラを登場させる
                        if (magicCircleEffectRoot != null && magicCircleEffect != null) {
                            // The model swap and the animation replay happen while the circle sits
                            // at the right-hand point, out of view.
                            SetFeatureCharacterModel(oldIndex, newIndex);
                            magicCircleEffectRoot.gameObject.SetActive(true);
                            magicCircleEffect.GetComponent<Animator>().Play(magicCircleStateName, 0, MagicCircleStartTime);
                        }
                        if (magicCircleEffectRoot == null) {
                            return;
                        }
                        // 魔法陣をスタート位置に移動させる
                        Jalvezo.Common.TransitionManager.Instance.MoveTo(magicCircleEffectRoot, Vector3.zero, MoveTime / 2f, () => {
                                // 再生速度も戻す
                                if (magicCircleEffect != null) {
                                    MagicCircleAnimationSpeed = MagicCircleDefaultAnimationSpeed;
                                }
                                // Restarting here is what makes the carousel advance again after
                                // each transition.
                                StartEffectRoutine();
                            });
                    });
            });
    }

    #endregion

    #region キャラクター2D絵操作

    void SetFeatureCharacter2D(int index) {
        var character = sceneController.ViewModel.ActiveFeatureCharacters[index];
        character2dView.Load(character.CharaJobMaster);
    }

    void MoveFeatureCharacter2D(int index) {
        // 連続でやるとアニメーションが破綻するのでロック
        switchBtn.Enabled = false;

        // 絵を左に退場させる
        Vector3 targetPos = new Vector3(-character2dView.Character2D.width, 0, 0);
        // Slides the art left by its own width, jumps it to the mirrored position on the right,
        // loads the new art, then slides it back to zero. For example, a width of 500 goes 0 →
        // -500, then jumps to +500 and returns to 0, each slide taking 0.12 seconds.
        Jalvezo.Common.TransitionManager.Instance.MoveTo(character2dView.gameObject, targetPos, MoveTime / 2f, () => {
                if (character2dView == null) {
                    return;
                }
                // キャラ表示も裏に回す
                character2dView.transform.localPosition = -targetPos;

                // 2D絵を右に登場させる
                SetFeatureCharacter2D(index);

                // 2D絵をスタート位置に移動させる
                Jalvezo.Common.TransitionManager.Instance.MoveTo(character2dView.gameObject, Vector3.zero, MoveTime / 2f, () => {
                        // The switch button is re-enabled only after the art has settled, unless
                        // the view was destroyed first.
                        if (switchBtn == null) {
                            return;
                        }
                        switchBtn.Enabled = true;
                    });
            });
    }

    #endregion

    #region ステータスの操作

    /// <summary>
    /// フィーチャーキャラクターのステータスを設定する
    /// </summary>
    void SetFeatureCharacterStatus(int index) {
        var character = sceneController.ViewModel.ActiveFeatureCharacters[index];
        var chara = character.master;
        var job = character.job_m;
        var status = character.parameter;

        // Job model name and character name, separated by two spaces.
        characterJobName.text = string.Format("{0}  {1}", character.JobModelMaster.Name, chara.Name);
        rarityStars.SetRarity(job.rarity);
        // The star grid is repositioned after the star count changes so the stars stay evenly laid
        // out.
        rarityStars.GetComponent<UIGrid>().Reposition();
        SwitchJobKindIcons(job.kind);

        maxHP.text = status.hp_max.ToString();
        maxATK.text = status.attack_max.ToString();

        actionSkill.text = status.ActionSkill.Name;
        actionSkillDescription.text = status.ActionSkill.SkillDescription;

        autoSkill.text = status.AutoSkill.Name;
        autoSkillDescription.text = status.AutoSkill.SkillDescription;
    }

    void SwitchJobKindIcons(JobKind kind) {
        // Exactly one icon is shown for attacker, wizard or shooter; any other kind shows none.
        attackerIcon.gameObject.SetActive(kind == JobKind.attacker);
        wizardIcon.gameObject.SetActive(kind == JobKind.wizard);
        shooterIcon.gameObject.SetActive(kind == JobKind.shooter);
    }

    #endregion

    #region レアリティ演出

    /// <summary>
    /// <para>召喚したキャラの星の数によった演出を再生する</para>
    /// </summary>
    void SwitchRarityEffects(int rarity) {
        // Rarity 3, 4 and 5 select the first, second and third effect respectively. Any other
        // value hides all three and logs an error.
        rarityFirstEffect.gameObject.SetActive(rarity == 3);
        raritySecondEffect.gameObject.SetActive(rarity == 4);
        rarityThirdEffect.gameObject.SetActive(rarity == 5);

        if (rarity != 3 && rarity != 4 && rarity != 5) {
            Debug.LogError(string.Format("invalid rarity value. rarity = {0}", rarity));
        }
    }

    #endregion

    #region ステータス・2D絵 切替え共通処理

    /// <summary>
    /// Applies the state instantly with no fade; used while content is being swapped out of view.
    /// </summary>
    void SwitchStatusAndChara2D(bool visibleStatus) {
        if (visibleStatus) {
            statusWindow.color = Color.white;
        } else {
            statusWindow.color = InvisibleStatusColor;
        }

        character2dView.SwitchColor(visibleStatus);
    }

    void CrossFadeStatusAndChara2D(bool visibleStatus) {
        // The button stays locked for the 0.3-second fade and is unlocked by the fade's completion
        // callback.
        switchBtn.Enabled = false;

        if (visibleStatus) {
            // Showing the status fades it to white while the 2D widget dims to the Disable color;
            // hiding does the reverse.
            Jalvezo.Common.UIFadeManager.Instance.StartFade(CrossFadeSec, () => {
                switchBtn.Enabled = true; },
                    new Jalvezo.Common.UIFadeManager.FadeInfo(statusWindow, Color.white),
                    new Jalvezo.Common.UIFadeManager.FadeInfo(character2dWidget,  Jalvezo.Common.Colors.Base.Disable));
        } else {
            Jalvezo.Common.UIFadeManager.Instance.StartFade(CrossFadeSec, () => {
                switchBtn.Enabled = true; },
                    new Jalvezo.Common.UIFadeManager.FadeInfo(statusWindow, InvisibleStatusColor),
                    new Jalvezo.Common.UIFadeManager.FadeInfo(character2dWidget, Color.white));
        }
    }

    #endregion

    void OnChangeActiveFeatureCharacter(object sender, PropertyChangedEventArgs<int> e) {
        // Both transitions start together and use the same 0.12-second halves. Only the model
        // chain restarts the effect coroutine.
        MoveFeatureCharacterModel(e.OldValue, e.NewValue);
        MoveFeatureCharacter2D(e.NewValue);
    }

    void StartEffectRoutine() {
        // 何かしらの拍子(再見ボタン→スキップでAPI飛ばして1回引いただけでUIに戻らずスキップ完了、等)でOnEnableしてDisableしていないことがある
        if(isDisable) {
            return;
        }
        if (effectRoutine != null) {
            // Stopping the old routine first prevents two cycles from advancing the index twice.
            StopCoroutine(effectRoutine);
        }
        effectRoutine = CreateEffectRoutine();
        StartCoroutine(effectRoutine);
    }

    void OnDisable() {
        // Paired with OnEnable so StartEffectRoutine can tell whether the component is active.
        isDisable = true;
    }

    void OnEnable() {
        isDisable = false;
    }

    /// <summary>
    /// Lets the user switch views during the effect, shows the status at 0.5, and waits past 0.6
    /// and for any drag on the status scroller. It then advances the feature index, which triggers
    /// the bound slide transition that eventually restarts this routine.
    /// </summary>
    System.Collections.IEnumerator CreateEffectRoutine() {
        // 演出再生中は切り替えられるようにしとく
        switchBtn.Enabled = true;

        // 演出再生の中間に差し掛かるまで待つ
        while (MagicCircleAnimationTime <= MagicCircleMiddleTime) {
            yield return null;
        }
        // 2D絵を表示する
        if (!IsVisibledStatus) {
            // Fades the status window in only if it is still transparent.
            CrossFadeStatusAndChara2D(true);
        }

        // 演出再生を終了まで待つ
        while (MagicCircleAnimationTime <= MagicCircleEndTime) {
            yield return null;
        }

        // 演出後にキャラの名前をスワイプしてても止まるように操作を待つ
        while (statusWindowScroller.isDragging) {
            // A drag in progress on the status scroller holds the carousel until the finger is
            // released.
            yield return null;
        }

        // フィーチャーキャラのインデックスを増やす (Bindしてあるので表示（背景、魔法陣、キャラクター名など）の切り替えが行われる）
        sceneController.Command.IncrActiveFeatureCharacterIndex();
        // 2D絵切り替え不能にする
        switchBtn.Enabled = false;

        // Cleared so a later StartEffectRoutine does not try to stop a routine that has already
        // finished.
        effectRoutine = null;
        yield break;
    }
}
