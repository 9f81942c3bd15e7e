/*
 * Shows one enemy's status bar: HP handled through the HpBarTransitionBase base class, a turn
 * counter, status-effect icons, and a bar color taken from QuestEnemyWeakStatus. Initialize must
 * be called with the unit first, because Update does nothing while data is null. Each frame,
 * Update feeds the current HP to the base, refreshes the turn, icons and visibility only when
 * their inputs change, and destroys the bar once the displayed HP reaches 0.
 */
using Jalvezo.Common;

using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

public class QuestUIEnemyStatus : HpBarTransitionBase
{
    private static readonly Color TurnColorDefault = Colors.Base.Yellow;
    private static readonly Color TurnColorDanger = Colors.Base.Red;
    public static float TransitionTime = 0.1f;

    [SerializeField]
    [ObjectLabel("表示切り替え対象オブジェクト", typeof(GameObject))]
    private GameObject components;

    [SerializeField]
    [ObjectLabel("ターン表示ラベル", typeof(UILabel))]
    private UILabel turnLabel;

    [SerializeField]
    [ObjectLabel("テーブル", typeof(UITable))]
    private UITable table;

    [SerializeField]
    [ObjectLabel("状態異常", typeof(UISprite))]
    private List<UISprite> abnormalStatus;

    /// <summary>
    /// The enum values index the abnormalStatus list, so that list needs at least five sprites in
    /// this order.
    /// </summary>
    private enum AbnormalStatus
    {
        Poison,
        Stun,
        Attack, // 攻撃状態異常
        Defence, // 防御状態異常
        StatusProtect, // 状態異常防御,
    }

    private QuestEnemyData data;
    private QuestEnemyUnit unit;
    /// <summary>
    /// Starting at -1 makes the first UpdateTurn call write the label.
    /// </summary>
    private int turn = -1;
    /// <summary>
    /// Last icon bit mask; the icons are only rewritten when a newly computed mask differs from it.
    /// </summary>
    private int abnormalStatusMask;
    private QuestEnemyWeakStatus weakStatus;

    public void Initialize(QuestEnemyUnit unit)
    {
        this.unit = unit;

        data = unit.Data;

        // Sets the base class's HP fields from the master max HP and the enemy's current HP.
        maxHp = data.Master.hp;
        currentHp = data.CurrentHP;

        UpdateTurn();

        weakStatus = new QuestEnemyWeakStatus(unit.Data.Master);

        // 通常色になるように調整
        slider.foregroundWidget.color = weakStatus.BarColor;
        // The slider starts full.
        slider.value = 1;
    }

    protected void UpdateTurn()
    {
        // The shown count is the enemy's turn plus any remaining stun turns, e.g. 2 + 1 shows 3;
        // nothing happens while that sum is unchanged.
        if (turn == data.Turn + data.StunStatus.turn)
        {
            return;
        }

        turn = data.Turn + data.StunStatus.turn;

        turnLabel.text = turn.ToString();

        // Red at 1 or fewer turns, yellow from 2 upward.
        turnLabel.color = 1 < turn ? TurnColorDefault : TurnColorDanger;

        // Pulses the label up to the shared label scale, then back to normal size in a second
        // tween.
        TransitionManager.Instance.ScaleTo(turnLabel.gameObject, QuestConstantManager.LabelScaleSize, TransitionTime,
            () =>
            {
                // 時間差でスケール操作によるガタガタを防ぐバグ対応
                TransitionManager.Instance.ScaleTo(turnLabel.gameObject, Vector3.one, TransitionTime, null);
            });        
    }

    protected void UpdateAbnormalStatus()
    {
        bool protect = 0 < data.ProtectAbnormalStatus.turn;

        // Mask bits: 0 poison, 1 stun, 2 attack up, 3 attack down, 4 defense up, 5 defense down, 6
        // protection. The mask only detects changes, while the icons use the five enum slots.
        int mask = 0;

        if (data.IsPoison)
        {
            mask |= 1 << (int)AbnormalStatus.Poison;
        }

        if (data.IsStun)
        {
            mask |= 1 << (int)AbnormalStatus.Stun;
        }

        if (data.AttackBuffStatus.value != 0)
        {
            // 攻撃状態異常
            if (0 < data.AttackBuffStatus.value)
            {
                // バフ
                mask |= 1 << (int)AbnormalStatus.Attack;
            }
            else
            {
                // デバフ
                mask |= 1 << (int)AbnormalStatus.Defence;
            }
        }

        if (data.DefenseBuffStatus.value != 0)
        {
            // 防御状態異常
            if (0 < data.DefenseBuffStatus.value)
            {
                // バフ
                mask |= 1 << ((int)AbnormalStatus.Defence + 1);
            }
            else
            {
                // デバフ
                mask |= 1 << ((int)AbnormalStatus.Defence + 2);
            }
        }

        if (protect)
        {
            mask |= 1 << ((int)AbnormalStatus.Defence + 3);
        }

        // Icons, sprite names and the table layout are touched only when the mask changes.
        if (mask != abnormalStatusMask)
        {
            abnormalStatusMask = mask;

            bool isAbnormalAttack = data.AttackBuffStatus.value != 0;
            bool isAbnormalDefence = data.DefenseBuffStatus.value != 0;
          
            abnormalStatus[(int)AbnormalStatus.Poison].gameObject.SetActive(data.IsPoison);
            abnormalStatus[(int)AbnormalStatus.Stun].gameObject.SetActive(data.IsStun);
            abnormalStatus[(int)AbnormalStatus.Attack].gameObject.SetActive(isAbnormalAttack);
            abnormalStatus[(int)AbnormalStatus.Defence].gameObject.SetActive(isAbnormalDefence);
            abnormalStatus[(int)AbnormalStatus.StatusProtect].gameObject.SetActive(protect);

            if (isAbnormalAttack)
            {
                // One attack slot shows either the up or the down sprite depending on the sign of
                // the buff value; the defense slot below works the same way.
                abnormalStatus[(int)AbnormalStatus.Attack].spriteName = data.AttackBuffStatus.value > 0 ? "que_b_icon_08" : "que_b_icon_10";
            }

            if (isAbnormalDefence)
            {
                abnormalStatus[(int)AbnormalStatus.Defence].spriteName = data.DefenseBuffStatus.value > 0 ? "que_b_icon_09" : "que_b_icon_11";
            }

            // Repositions the table so that the visible icons close up after toggling.
            table.Reposition();
        }
    }

    protected void UpdateActive()
    {
        // Returns when visibility already matches, i.e. hidden during blackout or shown otherwise;
        // otherwise it sets visibility to the opposite of blackout.
        if (unit.IsBlackout != components.activeSelf)
        {
            return;
        }

        components.SetActive(!unit.IsBlackout);
    }

    protected List<string> GetAbnormalStatusList()
    {
        // Builds sprite names for poison, stun and seal, using a different sprite set from the bar
        // icons.
        var statusList = new List<string>();
        if (data.IsPoison)
        {
            statusList.Add("que_b_icon_21");
        }

        if (data.IsStun)
        {
            statusList.Add("que_b_icon_22");
        }

        if (data.IsSeal)
        {
            statusList.Add("que_b_icon_23");
        }

        return statusList;
    }

    void Update()
    {
        if (data != null)
        {
            UpdateHp(data.CurrentHP);
            UpdateTurn();
            UpdateAbnormalStatus();
            UpdateActive();

            // The bar color is reapplied only when the weak status reports a change.
            if (weakStatus.UpdateStatus(unit.Data.Master))
            {
                slider.foregroundWidget.color = weakStatus.BarColor;
            }

            // 表示するHPがなくなったらオブジェクトを破棄する
            if (viewHpValue == 0)
            {
                Object.Destroy(gameObject);
            }
        }
    }
}
