/*
 * Drives one character's thumbnail in the quest party bar: its skill gauge, buff and status
 * indicators, turn highlight, player number and auto marker. Create loads the prefab, binds it to
 * a QuestCharacterUnit and a click callback, then draws the first gauge. After that, Update polls
 * the unit's data every frame and keeps cached turn and status counts, so labels, icons and layout
 * are touched only when a value changes. Panel counts arrive through SkillCharge,
 * SilentSkillCharge, SetSkillCount and SkillUsed, and each of them recomputes the gauge through
 * UpdateSkillGauge.
 */
using System;
using UnityEngine;
using Jalvezo.Common;
using Jalvezo.Utils;

public class QuestThumbnailController : CharacterThumbnailBase {

    private static readonly string QuestThumbnailPath = "Default/Prefabs/Quest/UI/QuestThumbnail";

    // スペシャルステータス関連の色
    private static readonly UnityEngine.Color PoisonStatusColor = new UnityEngine.Color(0.847f, 0.301f, 1f);
    private static readonly UnityEngine.Color SealStatusColor = new UnityEngine.Color(0.454f, 0.454f, 0.454f);

    // 状態異常表示の幅
    private static readonly int SingleAbnormalStatusWidth = 65;
    private static readonly int DoubleAbnormalStatusWidth = 95; 

    // プレイヤー番号周り参照パス
    private static readonly string PlayerNumberBgOwn = "que_b_frame_09";

    [SerializeField][ObjectLabel("スキルゲージ", typeof(UISprite))] private UISprite gauge = null;
    [SerializeField][ObjectLabel("ターン数のラベル", typeof(UILabel))] private UILabel turnLabel = null;
    [SerializeField][ObjectLabel("スキルゲージのMAX表示", typeof(GameObject))] private GameObject gaugeMaxLabel = null;
    [SerializeField][ObjectLabel("スキルゲージの制御用スライダー", typeof(UISlider))] private UISlider gaugeSlider = null;
    [SerializeField][ObjectLabel("バフの表示制御コンポーネント", typeof(QuestThumbnailBuffController))] private QuestThumbnailBuffController buffController = null;
    [SerializeField][ObjectLabel("状態異常表示の吹き出し", typeof(UIWidget))] private UIWidget abnormalStatusBalloon = null;
    [SerializeField][ObjectLabel("状態異常表示テーブル", typeof(UITable))] private UITable abnormalStatusTable = null;
    [SerializeField][ObjectLabel("毒アイコン", typeof(GameObject))] private GameObject poisonIcon;
    [SerializeField][ObjectLabel("封印のターン数", typeof(UILabel))] private UILabel poisonTurn;
    [SerializeField][ObjectLabel("スタンアイコン", typeof(GameObject))] private GameObject stunIcon;
    [SerializeField][ObjectLabel("スタンのターン数", typeof(UILabel))] private UILabel stunTurn;
    [SerializeField][ObjectLabel("封印のターン数", typeof(UILabel))] private UILabel sealTurn;
    [SerializeField][ObjectLabel("スキル関連のラベルの親オブジェクト", typeof(GameObject))] private GameObject skillLabelsRoot;
    [SerializeField][ObjectLabel("背景のハイライト", typeof(GameObject))] private GameObject bgHighlight;
    [SerializeField][ObjectLabel("プレイヤー番号", typeof(UILabel))] private UILabel playerNumber;
    [SerializeField][ObjectLabel("プレイヤー番号の背景", typeof(UISprite))] private UISprite playerNumberBg;
    [SerializeField][ObjectLabel("オート中表示", typeof(GameObject))] private GameObject autoUI;

    /// <summary>
    /// Bound by Create; Update does nothing while it is null, and UpdateSkillGauge reads its
    /// trigger count.
    /// </summary>
    private QuestCharacterUnit unit;
     
    // チャージパネルの枚数
    private int panelCount = 0;

    // NGUI上でタップ時に呼ばれるイベントの登録
    private Action<QuestThumbnailController, QuestCharacterUnit, int> clickEvent;
    
    // 状態異常数(訪問してきた状態異常数と異なったら吹き出しの再計算をする)
    private int abnormalStatusCount = 0;

    // 毒ターン(訪問してきたターンと異なったら更新する)
    private int poisonTurnNum = 0;
    // スタンターン(訪問してきたターンと異なったら更新する)
    private int stunTurnNum = 0;
    // 封印ターン(訪問してきたターンと異なったら更新する)
    private int sealTurnNum = 0;

    public QuestCharacterUnit Unit {
        get {
            return unit;
        }
    }
    public int PanelCount {
        get {
            return panelCount;
        }
    }
    
	/// <summary>
	/// Polls the unit every frame. Buffs are copied across unconditionally, while poison, stun and
	/// seal compare against cached turn numbers so labels and icons are only rewritten on change.
	/// </summary>
	void Update () { 
		if (unit == null) {
		    return;
		} 

		// バフのターン更新
		buffController.AttackBuff  = unit.Data.AttackBuffStatus;
	    buffController.DefenceBuff = unit.Data.DefenseBuffStatus;
		buffController.ExtendTimeBuff = QuestTimeManager.Instance.TimerStatus;
	    buffController.ChainUpBuff = unit.Data.ChainUpStatus;
        
        // この関数内で使うローカル変数                
        int newAbnormalStatusCount = 0;
        
        // ** 状態異常関連のターン更新
        // 毒
        if (unit.Data.IsPoison) {
            if (poisonTurnNum != unit.Data.PoisonStatus.turn) {
                poisonTurnNum = unit.Data.PoisonStatus.turn;
                poisonIcon.SetActive(true);
                poisonTurn.text = poisonTurnNum.ToString();
            }
            // Counted even when the turn did not change, so the balloon check below sees every
            // active status each frame.
            newAbnormalStatusCount++;
        } else {
            if(poisonIcon.activeSelf) {
                // Resetting to 0 makes the next poisoning with a nonzero turn pass the inequality
                // test above and re-show the icon.
                poisonTurnNum = 0;
                poisonIcon.SetActive(false);
            }
        }
        // スタン
        if (unit.Data.IsStun) {
            if (stunTurnNum != unit.Data.StunStatus.turn) {
                stunTurnNum = unit.Data.StunStatus.turn;
                stunIcon.SetActive(true);
                stunTurn.text = unit.Data.StunStatus.turn.ToString();
            }
            newAbnormalStatusCount++;
        } else {
            if(stunIcon.activeSelf) {
                stunTurnNum = 0;
                stunIcon.SetActive(false);
            }
        }
        
        // ** 状態異常の吹き出し大きさ再計算
        if (newAbnormalStatusCount == 0) {
            abnormalStatusCount = newAbnormalStatusCount;
            abnormalStatusBalloon.gameObject.SetActive(false);
        } else if (newAbnormalStatusCount != abnormalStatusCount) {
            abnormalStatusCount = newAbnormalStatusCount;
            abnormalStatusBalloon.gameObject.SetActive(true);
            abnormalStatusTable.Reposition();
            abnormalStatusBalloon.width = abnormalStatusCount == 1 ? SingleAbnormalStatusWidth : DoubleAbnormalStatusWidth;
        }
        
        // ** 封印
        if (unit.Data.IsSeal) {
            if (sealTurnNum != unit.Data.SealStatus.turn) {
                sealTurnNum = unit.Data.SealStatus.turn;
                skillLabelsRoot.SetActive(false);
                sealTurn.gameObject.SetActive(true);
                sealTurn.text = unit.Data.SealStatus.turn.ToString();
                this.SetGaugeColor(SealStatusColor);
            }
        } else {
            // Uses the seal label's active state as the "was sealed" flag, so the labels and white
            // gauge are restored once when the seal ends.
            if (sealTurn.gameObject.activeSelf) {
                sealTurnNum = 0;
                skillLabelsRoot.SetActive(true);
                sealTurn.gameObject.SetActive(false);
                this.SetGaugeColor(UnityEngine.Color.white);
            }
        }
    }
    
    /// <summary>
    /// The unit and callback are assigned before Init and UpdateSkillGauge, because the gauge
    /// computation reads unit.Data. The prefab is positioned at the given offsets and then
    /// parented.
    /// </summary>
    public static QuestThumbnailController Create(QuestCharacterUnit unit, GameObject parent, float xOffset, float yOffset, Action<QuestThumbnailController, QuestCharacterUnit, int> clickEvent) {
        GameObject thumbnailObject = Unity.LoadPrefab(QuestThumbnailPath);
        QuestThumbnailController thumbnail = thumbnailObject.GetComponent<QuestThumbnailController>();
        thumbnail.unit = unit;
        thumbnail.clickEvent = clickEvent;
        thumbnail.Init(unit.Data.CharacterMaster, unit.Data.Job, unit.Data.PreRegistration);
        thumbnail.UpdateSkillGauge();

        thumbnailObject.transform.localPosition = new Vector3(xOffset, yOffset, 0);
        Unity.AddChild(parent, thumbnailObject);
        return thumbnail;
    }

    public void OnClickThumbnail() {
        if (clickEvent != null) {
            // Passes the current panel count so the receiver can decide whether the skill can
            // fire.
            clickEvent(this, unit, panelCount);
        }
    }

    /// <summary>
    /// Adds to the running count. UpdateSkillGauge returns true only on the frame the gauge first
    /// reaches full, so the effect, sound and voice play once per fill rather than on every later
    /// charge.
    /// </summary>
    public void SkillCharge(int panelCount) {
        this.panelCount += panelCount;
        if (this.UpdateSkillGauge()) {
            QuestEffectManager.Instance.UIMaxSkillGauegeEffect(gauge.gameObject);
            SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Player.PlaySkillMax);
            CharacterVoiceManager.Instance.Play(CharacterVoiceManager.Events.SkillMax, unit.Data.CharacterId);
        }
    }

    /// <summary>
    /// Replaces the count instead of adding to it, and ignores the max result so no effect or sound
    /// plays.
    /// </summary>
    public void SilentSkillCharge(int panelCount) {
        this.panelCount = panelCount;
        UpdateSkillGauge();
    }
    
    public void SkillUsed() {
        this.panelCount = 0;
        this.UpdateSkillGauge();
    }

    /// <summary>
    /// Highlights the background only while the unit's Turn is 1. The activeSelf checks avoid
    /// redundant SetActive calls.
    /// </summary>
    public void UpdateTurn() {
        if (this.unit.Data.Turn == 1) {
            if (!this.bgHighlight.activeSelf) {
                this.bgHighlight.SetActive(true);
            }
        } else {
            if (this.bgHighlight.activeSelf) {
                this.bgHighlight.SetActive(false);
            }
        }
    }

    public void SetTurnViewDefault() {
        if (this.bgHighlight.activeSelf) {
            this.bgHighlight.SetActive(false);
        }
    }

    public void SetPlayerNumber(int number, bool isOwn) {
        playerNumberBg.gameObject.SetActive(true);
        // Only the own player's background sprite is switched; other players keep the sprite set
        // in the prefab.
        if (isOwn) {
            playerNumberBg.spriteName = PlayerNumberBgOwn;
        }
        this.playerNumber.text = Peldaria.Localizer.Translate(DictionaryKeys.Quest.PlayerNumber, number);
    }

    public void SetSkillCount(int count) {
        this.panelCount = count;
        this.UpdateSkillGauge();
    }
    
    public void SetAutoUI(bool isShow) {
        autoUI.SetActive(isShow); 
    }

    // シーングラフの色と、色情報のキャッシュの値が異なるとき
    // 色を書き換える
    private void SetThumbnailColor(UnityEngine.Color color) {
        if (color == this.character.color) {
            return;
        }
        this.character.color = color;
        this.jobFront.color = color;
        this.jobBack.color = color;
    }
    
    // シーングラフの色と、色情報のキャッシュの値が異なるとき
    // 色を書き換える
    private void SetGaugeColor(UnityEngine.Color color) {
        if (color == this.gauge.color) {
            return;
        }
        this.gauge.color = color;
    }

    /// <summary>
    /// Fills the slider with panelCount / ActionSkillTriggerCount, capped at 1. For example, 4
    /// panels of 10 gives 0.4 and the turn label shows 6. 12 of 10 clamps to 1 and shows the MAX
    /// label instead.
    /// </summary>
    private bool UpdateSkillGauge() {
        float gaugeValue = (float)panelCount / (float)unit.Data.ActionSkillTriggerCount;
        gaugeValue = gaugeValue > 1f ? 1f : gaugeValue;
        this.gaugeSlider.value = gaugeValue;
        bool isMaxSkillGauge = false;
        if (gaugeValue >= 1f) {
            // The previous state of the MAX label tells a new fill apart from an already full
            // gauge, so the return value is true only on the transition.
            if (!this.gaugeMaxLabel.activeSelf) {
                isMaxSkillGauge = true;
            }
            this.turnLabel.gameObject.SetActive(false);
            this.gaugeMaxLabel.SetActive(true);
        } else {
            this.turnLabel.gameObject.SetActive(true);
            this.turnLabel.text = (unit.Data.ActionSkillTriggerCount - panelCount).ToString();
            this.gaugeMaxLabel.SetActive(false);
        }

        return isMaxSkillGauge;
    }
}
