/*
 * Drives the quest battle HUD by holding serialized references to NGUI widgets such as gauges,
 * counters, the force-attack and auto buttons, and thumbnails. Game logic calls into it, and it
 * either forwards the call to those widgets or spawns effects through QuestEffectManager under the
 * main, upper or lower container. Init sets up several singleton view controllers with the main
 * container and unit camera, and OnDestroy releases most of them. IsDakenScreen is shared state:
 * Start sets it, and game over, revival, victory and closing the auto-skill dialog change it.
 * Update checks the popup flags every frame and posts a sound-filter event only when their
 * combined state flips.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class QuestUICtrl : MonoBehaviour
{
    /// <summary>
    /// Resource paths of quest UI prefabs. The auto-skill dialog path is handed to Toast.Open, and
    /// the enemy status paths are loaded with Resources.Load in EnemyHPBar.
    /// </summary>
    private static readonly string AutoSkillDialogPrefabPath = "Default/Prefabs/Quest/UI/AutoSkillDialog";
    private static readonly string EnemyStatusUIPrefabPath = "Default/Prefabs/Quest/UI/EnemyStatus";
    private static readonly string EnemyStatusInfoUIPrefabPath = "Default/Prefabs/Quest/UI/EnemyStatusInfo";
    private static readonly string LargeEnemyStatusUIPrefabPath = "Default/Prefabs/Quest/UI/LargeEnemyStatus";
    private static readonly string ConfirmContinuePrefabPath = "Default/Prefabs/Quest/UI/ConfirmCountinuePopup";
    private static readonly string ConfirmRetiredPrefabPath = "Default/Prefabs/Quest/UI/ConfirmRetiredPopup";
    private static readonly string PausePrefabPath = "Default/Prefabs/Quest/UI/PausePopup";

    /// <summary>
    /// Handed to the gauge, wave label, thumbnails, unit marker controller and auto-skill dialog.
    /// Its EnemyCtrl also supplies the z depth used by GetDropUIWorldPosition.
    /// </summary>
    [SerializeField]
    protected QuestPuzzleCtrl puzzleCtrl;

    /// <summary>
    /// Camera that projects units and enemy HUD nodes into NGUI coordinates for the damage, chain,
    /// panel and enemy bar placement below.
    /// </summary>
    [SerializeField]
    protected Camera unitCamera;

    [SerializeField]    // メインコンテナ
    protected UIWidget mainContainer;

    [SerializeField]    // 上部メインコンテナ
    protected UIWidget upperContainer;

    [SerializeField]    // 下部メインコンテナ
    protected UIWidget lowerContainer;

    [SerializeField]
    private QuestUICountUpLabel coinCounter;

    [SerializeField]
    private LabelEffectController dropItemCounter;

    [SerializeField]
    private ManaburstGaugeController manaburstGauge;

    [SerializeField]
    private QuestUICharacterHPBar hpBar;

    /// <summary>
    /// Parent for large enemies' status bars; these keep the prefab's own layout instead of being
    /// placed at the enemy's HUD node.
    /// </summary>
    [SerializeField]
    private GameObject LargeEnemyStatusArea;

    [SerializeField]
    [ObjectLabel("強制攻撃制御コンポーネント", typeof(QuestUIForceAttackButton))]
    private QuestUIForceAttackButton forceAttackButton;

    [SerializeField]
    [ObjectLabel("サムネイル制御管理コンポーネント", typeof(QuestThumbnailViewController))]
    protected QuestThumbnailViewController thumbnailController;

    [SerializeField]
    [ObjectLabel("HP危険状態表示制御", typeof(HpDangerViewController))]
    private HpDangerViewController dangerView;

    [SerializeField]
    [ObjectLabel("敵情報表示の制御コンポーネント", typeof(QuestUIEnemyStatusInfoController))]
    private QuestUIEnemyStatusInfoController enemyStatusInfo;

    /// <summary>
    /// Besides the victory effect, this camera's object also parents the high-rarity skill name
    /// effect in SkillName.
    /// </summary>
    [SerializeField]
    [ObjectLabel("勝利カットインを配置するカメラ", typeof(Camera))]
    private Camera victoryEffectCamera;

    /// <summary>
    /// Shown or hidden by Victory together with the IsDakenScreen flag.
    /// </summary>
    [SerializeField]
    [ObjectLabel("暗転に用いるマスク", typeof(UISprite))]
    private UISprite maskSprite;

    [SerializeField]
    [ObjectLabel("オートボタン", typeof(QuestAutoButtonController))]
    private QuestAutoButtonController autoButton;

    [SerializeField]
    [ObjectLabel("最大Wave数、現在のWave数表示ラベル", typeof(QuestCurrentWaveLabelController))]
    private QuestCurrentWaveLabelController currentWaveLabelController;

    private QuestUITimerBar timerUI;

    private QuestUIEnemyStatusInfoController enemyStatus;

    /// <summary>
    /// Game-over effect object kept from GameOver so that Revival can destroy it; it is null when
    /// no game-over effect is showing.
    /// </summary>
    private GameObject gameOver;

    /// <summary>
    /// Gauge screen position captured once in Start, whereas the ManaburstGaugePosition property
    /// recomputes its value on every read.
    /// </summary>
    private Vector3 manaburstGaugePosition;

    /// <summary>
    /// Running scale tween of the drop-item label. PopDropItemLabel skips it before starting a new
    /// one, and the tween's completion callback clears it.
    /// </summary>
    private TransitionManager.PwTransition transition;
    /// <summary>
    /// Records whether SoundFilterOn has been posted, so Update sends each filter event only once
    /// per popup open or close.
    /// </summary>
    private bool isMute;

    // メインコンテナ

    public UIWidget MainContainer
    {
        get
        {
            return mainContainer;
        }
    }

    // 上部メインコンテナ
    public UIWidget UpperContainer
    {
        get
        {
            return upperContainer;
        }
    }

    // 下部メインコンテナ
    public UIWidget LowerContainer
    {
        get
        {
            return lowerContainer;
        }
    }

    /// <summary>
    /// HPBarの位置
    /// </summary>
    public Vector3 HpBarPosiotion
    {
        get
        {
            // Reads the first UIRect under the bar on every call, so the value tracks layout
            // changes rather than being cached.
            var position = hpBar.GetComponentInChildren<UIRect>().GetNGUIScreenPosition();
            return position;
        }
    }

    /// <summary>
    /// マナバーストゲージの位置
    /// </summary>
    public Vector3 ManaburstGaugePosition
    {
        get
        {
            var position = manaburstGauge.GetComponentInChildren<UIRect>().GetNGUIScreenPosition();
            return position;
        }
    }

    /// <summary>
    /// 強制攻撃ボタンの位置
    /// </summary>
    public Vector3 ForceAttackViewPosition
    {
        get
        {
            return forceAttackButton.AttackViewPosition;
        }
    }

    /// <summary>
    /// オートボタンの位置
    /// </summary>
    public Vector3 AutoButtonPosition
    {
        get
        {
            var position = autoButton.GetComponentInChildren<UIRect>().GetNGUIScreenPosition();
            return position;
        }
    }

    /// <summary>
    /// 暗転中かどうか
    /// </summary>
    public bool IsDakenScreen { get; protected set; }

    /// <summary>
    /// 強制攻撃を有効にしているか
    /// </summary>
    public bool IsEnableForceAttack
    {
        get
        {
            return forceAttackButton.IsEnable;
        }
    }

    /// <summary>
    /// コイン加算ラベルの位置
    /// </summary>
    public Vector3 CoinUIPosition { get; private set; }

    /// <summary>
    /// ドロップアイテムのポップアップ位置
    /// </summary>
    public Vector3 DropItemUIPosition { get; private set; }

    /// <summary>
    /// 強制攻撃可能エリアの上側の境界位置
    /// </summary>
    public float ForceAttackAreaBottom { get; private set; }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    public virtual void Init()
    {
        // These singletons take the main container as their parent and unitCamera for projection.
        // OnDestroy releases the target, arrow and marker controllers along with the chat view.
        QuestTimerController.Instance.Init(mainContainer, unitCamera);
        TargetEffectController.Instance.Init(mainContainer.gameObject);
        QuestArrowViewController.Instance.Init(unitCamera, mainContainer.gameObject);
        QuestOperationUnitMarkerController.Instance.Init(puzzleCtrl, unitCamera, mainContainer.gameObject);

        manaburstGauge.Init(puzzleCtrl);
        currentWaveLabelController.Initialize(puzzleCtrl);
        hpBar.Initialize();

        // Vector3.zero marks both drop positions as not yet computed, so the next
        // GetDropUIWorldPosition call recalculates them.
        CoinUIPosition = Vector3.zero;
        DropItemUIPosition = Vector3.zero;

        var areaWidget = forceAttackButton.InputArea.GetComponent<UIWidget>();
        // Subtracts half the input area's height from its local y. For example, y = -300 and
        // height = 200 give -400, which is the lower edge of a centre-pivoted widget.
        ForceAttackAreaBottom = areaWidget.transform.localPosition.y - areaWidget.height * 0.5f;
    }

    /// <summary>
    /// オートスキル設定ダイアログをオープンする
    /// 演出のスキップ可否による制御
    /// </summary>
    /// <param name="openHandler">オープン時に呼ばれる</param>
    /// <param name="closeHandler">クローズ時に呼ばれる</param>
    public virtual void OpenAutoSkillDialog(Action openHandler, Action closeHandler)
    {
        // ダイアログをオープン
        Toast.Open(AutoSkillDialogPrefabPath, obj =>
        {
            // The open callback receives the spawned dialog object, and the dialog is bound to
            // puzzleCtrl before the caller's openHandler runs.
            var dialog = obj.GetComponent<QuestUIAutoSkillDialog>();
            dialog.Init(puzzleCtrl);
            if (openHandler != null)
            {
                openHandler();
            }
        }, () =>
        {
            // Closing the dialog clears the darkened flag before notifying the caller.
            IsDakenScreen = false;
            if (closeHandler != null)
            {
                closeHandler();
            }
        });

        // ダイアログを開いた時にSkipボタンを表示しないようにする
        // ダイアログのオープンを待つかどうか
        if (Toast.Instance != null)
        {
            // The Toast instance exists already, so the mask is hidden at once.
            Toast.Instance.HideMask();
        }
        else 
        {
            // No instance exists yet, so the hide is queued on TimeManager with a condition that
            // waits until Toast.Instance is non-null.
            TimeManager.Instance.AddTrigger(() =>
            {
                Toast.Instance.HideMask();
            },
            () =>
            {
                return Toast.Instance != null;
            });                
        }        
    }

    public void InitDangerView()
    {
        dangerView.Init();
    }

    /// <summary>
    /// ポップアップする座標を取得
    /// </summary>
    public void GetDropUIWorldPosition()
    {
        // Computed lazily: each position is converted once after Init and then reused until Init
        // resets it to zero.
        if (CoinUIPosition == Vector3.zero)
        {
            // Turns the label's NGUI screen point into a world point through unitCamera, at the z
            // of the enemy controller's transform.
            CoinUIPosition = coinCounter.Label.GetNGUIScreenPosition()
                             .GetWorldPositionByNGUI(unitCamera, puzzleCtrl.EnemyCtrl.gameObject.transform.position.z);
        }

        if (DropItemUIPosition == Vector3.zero)
        {
            DropItemUIPosition = dropItemCounter.Label.GetNGUIScreenPosition()
                             .GetWorldPositionByNGUI(unitCamera, puzzleCtrl.EnemyCtrl.gameObject.transform.position.z);
        }
    }
        
    /// <summary>
    /// コインを増やす
    /// </summary>
    /// <param name="addNum">増やす数</param>
    public void GetCoin(int addNum, bool isAnimation = true)
    {
        if (isAnimation)
        {
            // With animation, addNum is added to the counter's current value.
            coinCounter.Add(addNum, true);
        }
        else 
        {
            // Without animation, Set replaces the shown value with addNum instead of adding to it.
            // So GetCoin(5, false) shows 5 whatever was shown before.
            coinCounter.Set(addNum);
        }
    }

    /// <summary>
    /// コイン加算ポップ
    /// </summary>
    public void PopCoinLabel()
    {
        coinCounter.PopLabel();
    }

    /// <summary>
    /// ドロップアイテムを増やす
    /// </summary>
    public void GetDropItem()
    {
        // The counter's text serves as its own storage. It must hold a plain integer, or int.Parse
        // throws; for example, "3" becomes "4".
        dropItemCounter.Text = (int.Parse(dropItemCounter.Text) + 1).ToString();
    }

    /// <summary>
    /// ドロップアイテムポップ
    /// </summary>
    public void PopDropItemLabel()
    {
        if (transition != null)
        {
            // Skipping the previous tween first keeps two overlapping pops from fighting over the
            // label's scale.
            transition.Skip();
            transition = null;
        }
        // Jumps the label to the pop scale and then tweens it back to normal size over the same
        // time the coin label uses.
        dropItemCounter.Label.gameObject.transform.localScale = QuestUICountUpLabel.PopScale;
        transition = TransitionManager.Instance.ScaleTo(dropItemCounter.Label.gameObject, Vector3.one, QuestUICountUpLabel.TransitionTime, () =>
        {
            transition = null;
        });

        // サウンド： ドロップアイテムのポップ
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Enemy.PlayDropItemCount);
    }

    /// <summary>
    /// 敵HPバー表示
    /// </summary>
    /// <param name="enemy">敵情報</param>
    public void EnemyHPBar(QuestEnemyUnit enemy)
    {
        GameObject obj = null;

        // The model's size selects the prefab and its parent. Small and middle bars follow the
        // enemy on screen, while large bars sit in the dedicated area.
        switch (enemy.Data.ModelMaster.size)
        {
            case EnemySize.small:
            case EnemySize.middle:
                obj = Instantiate(Resources.Load(EnemyStatusUIPrefabPath)) as GameObject;
                Jalvezo.Utils.Unity.AddChild(mainContainer.gameObject, obj);
                // Placed at the enemy's HUD node, projected through unitCamera into NGUI
                // coordinates under the main container.
                obj.transform.localPosition = enemy.GetComponent<EnemyModelNodes>().HUDNode.GetNGUIPosition(unitCamera);

                break;

            case EnemySize.large:
                obj = Instantiate(Resources.Load(LargeEnemyStatusUIPrefabPath)) as GameObject;
                Jalvezo.Utils.Unity.AddChild(LargeEnemyStatusArea.gameObject, obj);
                break;
        }

        // The bar reads HP, turns and status effects from this unit from now on.
        obj.GetComponent<QuestUIEnemyStatus>().Initialize(enemy);
    }

    /// <summary>
    /// 敵情報表示
    /// </summary>
    /// <param name="enemy">敵情報</param>
    public void EnemyStatusInfo(QuestEnemyUnit enemy)
    {
        // Fills the info panel from the enemy's master data before opening it.
        enemyStatusInfo.SetEnemyData(enemy.Data.Master);
        enemyStatusInfo.Open();
    }

    /// <summary>
    /// ボス名演出
    /// </summary>
    /// <param name="name">ボス名</param>
    public void BossName(string name, Action handler)
    {
        // The boss-name effect is spawned first so that its label can receive the name; the
        // handler is passed to the effect manager.
        var obj = QuestEffectManager.Instance.UIQuestBossNameEffect(mainContainer.gameObject, handler);
        obj.GetComponent<LabelEffectController>().Text = name;

        // サウンド： 敵名の読み上げ
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayEnemyName);
    }

    /// <summary>
    /// 敵ターン演出
    /// </summary>
    public void EnemyTurn(Action handler)
    {
        QuestEffectManager.Instance.UIEnemyTurnEffect(mainContainer.gameObject, Vector3.zero, handler);

        // サウンド： 敵ターンの読み上げ
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayEnemyTurn);
    }

    /// <summary>
    /// バトル終了
    /// </summary>
    public virtual void NextTurn(Action handler)
    {
        QuestEffectManager.Instance.UINextTurnEffect(mainContainer.gameObject, Vector3.zero, handler);

        // サウンド： フェーズ終了の読み上げ
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayNextTurn);
    }

    /// <summary>
    /// マナバースト演出
    /// </summary>
    public void Manaburst(Action handler)
    {
        // コマンド演出
        var obj = QuestEffectManager.Instance.UIStartManaburstEffect(upperContainer.gameObject, handler);

        // Places the manaburst effect 280 units below the upper container's origin.
        obj.transform.localPosition = new Vector3(0, -280, 0);
    }

    /// <summary>
    /// 連撃表示
    /// </summary>
    public void Chain(GameObject target, int chainCount)
    {
        //エフェクト配置.
        var position = target.GetNGUIPosition(unitCamera);
        var effectPosition = position;
        // The chain effect sits 150 units above the target. For a target projected to (20, 100) it
        // appears at (20, 250).
        effectPosition.y += 150;

        // 攻撃力上昇量
        var attackRate = QuestChainManager.Instance.GetLatestAttackRateRise();

        var obj = QuestEffectManager.Instance.UIChainEffect(mainContainer.gameObject, effectPosition, attackRate);
        var chainEffectController = obj.GetComponent<ChainEffectController>();
        // The same latest attack-rate rise is passed both to the effect's creation and to its
        // controller.
        chainEffectController.Set(attackRate);

        // 連撃数
        var effectCount = QuestEffectManager.Instance.UIChainCountEffect(mainContainer.gameObject, new Vector3(150, 240, 0));
        // The chain count label uses a fixed spot at (150, 240) on the main container, not the
        // target's position.
        effectCount.GetComponent<LabelEffectController>().Text = chainCount.ToString();
    }

    /// <summary>
    /// マナバースト状態表示(アニメーションあり)
    /// </summary>
    /// <param name="value">マナバーストの量。0～1</param>
    public void UpdateManaburstStatus(float value)
    {
        manaburstGauge.UpdateManaburstStatus(value);
    }

    /// <summary>
    /// マナバースト状態表示(アニメーションなし)
    /// </summary>
    /// <param name="value">マナバーストの量。0～1</param>
    public void DirectSetManaburstStatus(float value)
    {
        manaburstGauge.DirectSetManaburstStatus(value);
    }

    /// <summary>
    /// パネルゲットの演出
    /// </summary>
    /// <param name="getPanels">ゲットした数</param>
    /// <param name="target">終点となるオブジェクト</param>
    /// <param name="isManaburst">マナバースト実行中かどうか</param>
    /// <param name="isSeal">パネル封印されているかどうか</param>
    public void GetPanel(int getPanels, GameObject target, bool isManaburst = false, bool isSeal = false)
    {
        // No panel effect plays during manaburst, for sealed panels, or when zero panels were
        // gained.
        if (isManaburst || isSeal || getPanels == 0)
        {
            return;
        }

        // Projects the target into NGUI space and passes that position to the thumbnail controller
        // as the start of the get-panel effect.
        var position = target.GetNGUIPosition(unitCamera);
        var effectPosition = position;

        // 生成するエフェクト
        thumbnailController.ShowGetPanelEffect(getPanels, target, position, mainContainer.gameObject);
    }

    /// <summary>
    /// ゲームオーバー演出
    /// </summary>
    public void GameOver()
    {
        // Game over darkens the screen, hides the operation-unit markers and keeps the effect so
        // that Revival can remove it.
        IsDakenScreen = true;
        QuestOperationUnitMarkerController.Instance.Hide();
        gameOver = QuestEffectManager.Instance.UIGameOverEffect(mainContainer.gameObject);
    }

    /// <summary>
    /// 復活演出
    /// </summary>
    public void Revival()
    {
        // Revival clears the dark flag and destroys the game-over effect if one is showing; a
        // second call finds it null and does nothing.
        IsDakenScreen = false;
        if (gameOver != null)
        {
            QuestEffectManager.Instance.Destroy(gameOver);
            gameOver = null;
        }
    }

    /// <summary>
    /// 勝利演出
    /// </summary>
    public void Victory(bool showMask = true)
    {
        // The dark flag and the mask follow showMask, so Victory(false) plays the effect with the
        // screen left undarkened.
        IsDakenScreen = showMask;
        maskSprite.gameObject.SetActive(showMask);
        QuestEffectManager.Instance.UIVictoryEffect(victoryEffectCamera.gameObject, new Vector3(0, 45, 0));
    }

    /// <summary>
    /// スキル名演出
    /// </summary>
    /// <param name="skillName">スキル名</param>
    /// <param name="isHighRarity">高レアリティかどうか</param>
    public void SkillName(string skillName, bool isHighRarity)
    {
        // High-rarity names go on the victory camera's object, and normal ones on the main
        // container.
        var obj = isHighRarity ? QuestEffectManager.Instance.UIHighRaritySkillNameEffect(victoryEffectCamera.gameObject.gameObject)
                               : QuestEffectManager.Instance.UISkillNameEffect(mainContainer.gameObject);
        obj.GetComponent<LabelEffectController>().Text = skillName;

    }

    /// <summary>
    /// ターゲットロックオン演出
    /// </summary>
    /// <param name="enemyUnit">敵情報</param>
    public void TargetLockOn(QuestEnemyUnit enemyUnit)
    {
        TargetEffectController.Instance.LockOn(enemyUnit);
    }

    /// <summary>
    /// ターゲットロック演出
    /// </summary>
    public void TargetUnlock(QuestEnemyUnit enemyUnit)
    {
        TargetEffectController.Instance.UnLock(enemyUnit);
    }

    /// <summary>
    /// ダメージ演出
    /// </summary>
    /// <param name="damage">ダメージ量</param>
    /// <param name="target">対象のオブジェクト</param>
    public void Damage(int damage, GameObject target, QuestDamageType type = QuestDamageType.Neutral, float xOffsetRange = 50)
    {
        var position = target.GetNGUIPosition(unitCamera);
        // Random.Range with int arguments excludes the maximum, so y rises 30 to 69 units.
        position.y += UnityEngine.Random.Range(30, 70);
        // The float overload includes both ends, so with the default range x shifts anywhere from
        // -50 to 50 units.
        position.x += UnityEngine.Random.Range(-xOffsetRange, xOffsetRange);

        var obj = QuestEffectManager.Instance.UIDamageEffect(mainContainer.gameObject, position, type);
        var labelEffect = obj.GetComponent<DamageLabelEffectController>();
        // The label's completion callback destroys the effect object, so each damage number
        // removes itself.
        labelEffect.Init(damage.ToString(), () =>
        {
            QuestEffectManager.Instance.Destroy(obj);
        });
    }

    /// <summary>
    /// ターン開始演出
    /// </summary>
    public void BattleStart(int denominator, int molecule, Action handler)
    {
        var obj = QuestEffectManager.Instance.UIBattleStartEffect(mainContainer.gameObject,Vector3.zero, handler);
        // Hands both numbers to the battle-start effect before the wave-count sound is posted.
        obj.GetComponent<QuestUIBattleStart>().SetNum(denominator, molecule);

        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayWaveCount);
    }

    /// <summary>
    /// 警告演出
    /// </summary>
    /// <param name="handler">完了イベント</param>
    public void Warning(Action handler)
    {
        QuestEffectManager.Instance.UIBossWarningEffect(mainContainer.gameObject, handler);
    }

    /// <summary>
    /// キャラクター情報生成
    /// </summary>
    public void InstantiateCharacterInfos(List<QuestCharacterUnit> characters)
    {
        // Thumbnails for the given characters are created under the lower container.
        thumbnailController.CreateThumbnails(characters, lowerContainer.gameObject);
    }

    /// <summary>
    /// 各サムネイルにプレイヤーナンバーをセット
    /// </summary>
    /// <param name="turnOwnerList"></param>
    public void SetThumbnailPlayerNumbers(PhotonPlayer[] turnOwnerList)
    {
        thumbnailController.SetPlayerNumbers(turnOwnerList);
    }

    /// <summary>
    /// 全てのPhotonPlayerのオートON、OFFプールを参照してオートUIの制御を行う
    /// </summary>
    /// <param name="turnOwnerList"></param>
    public void SetAutoUI(PhotonPlayer[] turnOwnerList)
    {
        thumbnailController.SetAutoUI(turnOwnerList);
    }

    /// <summary>
    /// チャット制御を行わせたいIDに対してメッセージを送る
    /// </summary>
    /// <param name="ownerId"></param>
    /// <param name="text"></param>
    public void ShowChatMessage(int ownerId, string text)
    {
        QuestMultiUIChatViewController.Instance.ShowChatMessage(ownerId, text);
    }

    /// <summary>
    /// チャットを全て閉じる
    /// </summary>
    public void CloseAllChatMessage()
    {
        QuestMultiUIChatViewController.Instance.CloseAll();
    }

    /// <summary>
    /// 強制攻撃ボタンにイベントを設置する
    /// </summary>
    /// <param name="forceAttackEvent"></param>
    public void SetForceAttackEvent(Action forceAttackEvent)
    {
        forceAttackButton.SetEvent(forceAttackEvent);
    }

    /// <summary>
    /// 強制攻撃が実行できるようにする
    /// </summary>
    public void EnableForceAttack()
    {
        forceAttackButton.Enable();
    }

    /// <summary>
    /// 強制攻撃が実行できないようにする
    /// </summary>
    public void DisableForceAttack()
    {
        forceAttackButton.Disable();
    }

    /// <summary>
    /// 強制攻撃ボタンを強調表示する
    /// </summary>
    public void ShowEmphasis()
    {
        forceAttackButton.ShowEmphasis();
    }

    /// <summary>
    /// 強制攻撃ボタンを強調表示しなくする
    /// </summary>
    public void HideEmphasis()
    {
        forceAttackButton.HideEmphasis();
    }

    /// <summary>
    /// スキル発動時の演出
    /// </summary>
    /// <param name="Type"></param>
    public void AutoSkillDescriptionEffect(PassiveCharacterEffect type)
    {
        var value = String.Empty;
        // Only these five passive effects produce a caption; any other value returns before an
        // effect is spawned.
        switch (type)
        {
            case PassiveCharacterEffect.counter_poison:
                value = Localizer.Translate(DictionaryKeys.Quest.CounterPoison);
                break;
            case PassiveCharacterEffect.counter_stun:
                value = Localizer.Translate(DictionaryKeys.Quest.CounterStun);
                break;
            case PassiveCharacterEffect.heal_status_effection:
                value = Localizer.Translate(DictionaryKeys.Quest.HealAbnormalStatus);
                break;
            case PassiveCharacterEffect.hp_drain:
                value = Localizer.Translate(DictionaryKeys.Quest.HpDrain);
                break;
            case PassiveCharacterEffect.counter:
                value = Localizer.Translate(DictionaryKeys.Quest.CounterAttack);
                break;
            default:
                return;
        }

        var effect = QuestEffectManager.Instance.UIAutoSkillDescriptionEffect(mainContainer.gameObject);
        var effectController = effect.GetComponent<LabelEffectController>();
        effectController.Text = value;
        // Each caption effect is placed 200 units above the main container's origin and reset to
        // unit scale.
        effect.transform.localPosition = new Vector3(0, 200, 0);
        effect.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 敵アクションに名称を付けるカットイン
    /// </summary>
    /// <param name="name">名称</param>
    public void EnemyActionNameEffect(string name, Action handler)
    {
        var effect = QuestEffectManager.Instance.UIEnemyActionNameEffect(mainContainer.gameObject, handler);
        var effectController = effect.GetComponent<LabelEffectController>();
        effectController.Text = name;
        effect.transform.localPosition = new Vector3(0, 200, 0);
        effect.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 敵アクションの説明をするカットイン
    /// </summary>
    /// <param name="name"></param>
    public void EnemyActionDescriptionEffect(string name, Action handler)
    {
        var effect = QuestEffectManager.Instance.UIEnemyActionDescriptionEffect(mainContainer.gameObject, handler);
        var effectController = effect.GetComponent<LabelEffectController>();
        effectController.Text = name;
        effect.transform.localPosition = new Vector3(0, 200, 0);
        effect.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 敵アクションのメッセージカットイン
    /// </summary>
    /// <param name="name"></param>
    public void EnemyActionCutinMessage(string name)
    {
        var effect = QuestEffectManager.Instance.UIEnemyActionCutinMessageEffect(mainContainer.gameObject);
        var effectController = effect.GetComponent<LabelEffectController>();
        effectController.Text = name;
        // Unlike the name and description cut-ins, this message sits 100 units below the origin.
        effect.transform.localPosition = new Vector3(0, -100, 0);
        effect.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// サムネイルのターン表記を更新
    /// </summary>
    public void UpdateTurnThumbnail()
    {
        thumbnailController.UpdateTurnThumbnail();
    }

    /// <summary>
    /// サムネイルのターン終了時の表記に戻す
    /// </summary>
    public void SetThumbnailTurnViewDefaul()
    {
        thumbnailController.SetThumbnailTurnViewDefaul();
    }
    
    /// <summary>
    /// 特定ユニットのスキルアイコンを使用済み表示にする
    /// </summary>
    /// <param name="Unit"></param>
    public void SkillUsed(QuestCharacterUnit unit)
    {
        // Finds the unit's thumbnail through the thumbnail controller and marks its skill icon as
        // used.
        var thumbnail = FindThumbnailByCharacterUnit(unit);
        thumbnail.SkillUsed();
    }

    /// <summary>
    /// ユニットからサムネイルを検索する
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public QuestThumbnailController FindThumbnailByCharacterUnit(QuestCharacterUnit unit)
    {
        return thumbnailController.FindByCharacterUnit(unit);
    }

    /// <summary>
    /// 現在表示しているサムネイルのスキルカウントを返す
    /// </summary>
    /// <returns></returns>
    public List<int> GetSkillCount()
    {
        return thumbnailController.GetSkillCount();
    }

    /// <summary>
    /// オートボタンを初期化する
    /// </summary>
    public void SetAutoButtonChangeEvent(Action<bool> onStateChange)
    {
        // Does nothing when no auto button is assigned.
        if (autoButton != null)
        {
            autoButton.SetEvent(onStateChange);
        }
    }
   
    public void SetAutoButtonJudgedMethod(Func<bool> judgedMethod)
    {
        if (autoButton != null)
        {
            autoButton.SetJudgedMethod(judgedMethod);
        }
    }

    /// <summary>
    /// オートボタンを非表示にする
    /// </summary>
    public void HideAutoButton()
    {
        autoButton.Hide();
    }

    /// <summary>
    /// オートボタンを有効にする
    /// </summary>
    public void EnableAutoButton()
    {
        // Unlike the two setters above, these auto-button methods use autoButton without a null
        // check.
        autoButton.Enable = true;
    }

    /// <summary>
    /// オートボタンを無効にする
    /// </summary>
    public void DisableAutoButton()
    {
        autoButton.Enable = false;
    }

    public void CancelAuto()
    {
        autoButton.CancelAuto();
    }

    private void Start()
    {
        // Start resets the gauge to empty and records its screen position.
        manaburstGauge.UpdateManaburstStatus(0.0f);

        manaburstGaugePosition = manaburstGauge.GetComponentInChildren<UIRect>().GetNGUIScreenPosition();

        // Binds the thumbnail controller to the puzzle controller.
        thumbnailController.Init(puzzleCtrl);

        // Creates the skill confirm dialog under this object.
        QuestUISkillConfirmDialog.Create(gameObject);

        // The HUD starts out flagged as darkened.
        IsDakenScreen = true;
    }

    /// <summary>
    /// Runs every frame and only posts a sound event when the popup state changes.
    /// </summary>
    void Update()
    {
        // 決定ダイアログ表示中、メッセージ表示中はミュート状態にする
        // 敵アクションメッセージ、キューメッセージもCommonPopup.Instance.IsShowPopupで制御
        if (CommonPopup.Instance.IsShowPopup || CustomPopup.IsShow || CustomStackPopupManager.IsShow)
        {
            // Any of the three popup kinds being visible turns the filter on, once per opening.
            if (!isMute)
            {
                // ミュート
                SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.System.SoundFilterOn);
                isMute = true;
            }
        }
        else
        {
            // When every popup has closed, the filter is turned off, once per closing.
            if (isMute)
            {
                // ミュート解除
                SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.System.SoundFilterOff);
                isMute = false;
            }
        }
    }

    void OnDestroy()
    {
        // Releases the singleton controllers that Init set up, plus the chat view controller.
        TargetEffectController.Release();
        QuestArrowViewController.Release();
        QuestOperationUnitMarkerController.Release();
        QuestMultiUIChatViewController.Release();
    }
}
