/*
 * Cycles one icon and turn label through the buffs active in the four status properties, showing
 * each for ChangeMargin seconds. CheckBuffStatus collects every status with a positive turn count
 * into buffList in a fixed order: attack, defence, extend time, then chain up. It shows the first
 * entry and sets isUpdate, or hides the root when none is active. Update advances to the next
 * entry each period; after the last one it clears the list and rebuilds it from the current
 * properties. Turn or value changes therefore appear from the next rebuild onward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエストパズル画面におけるフレンドサムネイルのバフ表示を制御するクラス
/// </summary>
public class QuestThumbnailBuffController : MonoBehaviour
{
    //================================================================
    // SerializedFields
    //================================================================

    /// <summary>
    /// バフのルートオブジェクト
    /// </summary>
    [SerializeField]
    [ObjectLabel("バフのルートオブジェクト", typeof(GameObject))]
    protected GameObject buff;

    /// <summary>
    /// バフのアイコン
    /// </summary>
    [SerializeField]
    [ObjectLabel("バフのアイコン", typeof(UISprite))]
    protected UISprite buffIcon;

    /// <summary>
    /// ターン数のラベル
    /// </summary>
    [ObjectLabel("ターン数のラベル", typeof(UILabel))]
    [SerializeField]
    protected UILabel turnLabel;

    /// <summary>
    /// アイコン変化指定秒数
    /// </summary>
    protected static readonly float ChangeMargin = 1.5f;

    /// <summary>
    /// 次のバフのアイコンを更新するまでの処理時間
    /// </summary>
    protected float elapsedTime;

    /// <summary>
    /// バフ状態をカウントする数値
    /// </summary>
    protected int statusCount;

    /// <summary>
    /// 現在の表示状態である、バフの種類
    /// </summary>
    protected BuffType currentViewType;

    /// <summary>
    /// 更新
    /// </summary>
    protected bool isUpdate;

    /// <summary>
    /// バフの種類リスト
    /// </summary>
    protected List<BuffType> buffList = new List<BuffType>();

    /// <summary>
    /// 攻撃力バフのアイコン
    /// </summary>
    protected static readonly string BuffIconAttackUp = "que_b_icon_08";

    /// <summary>
    /// 攻撃力デバフのアイコン
    /// </summary>
    protected static readonly string BuffIconAttackDown = "que_b_icon_10";

    /// <summary>
    /// 防御力バフのアイコン
    /// </summary>
    protected static readonly string BuffIconDefenceUp = "que_b_icon_09";

    /// <summary>
    /// 防御力デバフのアイコン
    /// </summary>
    protected static readonly string BuffIconDefenceDown = "que_b_icon_11";

    /// <summary>
    /// ターン延長のアイコン
    /// </summary>
    protected static readonly string BuffIconExtendTime = "que_b_icon_12";

    /// <summary>
    /// チェインバフのアイコン
    /// </summary>
    protected static readonly string BuffIconChainUp = "que_b_icon_13";

    /// <summary>
    /// 攻撃力バフ
    /// </summary>
    /// <value>The attack buff.</value>
    public QuestUnitStatus AttackBuff { get; set; }
    /// <summary>
    /// 防御力バフ
    /// </summary>
    public QuestUnitStatus DefenceBuff { get; set; }
    /// <summary>
    /// ターン延長
    /// </summary>
    public QuestTimerStatus ExtendTimeBuff { get; set; }
    /// <summary>
    /// チェイン
    /// </summary>
    public QuestUnitStatus ChainUpBuff { get; set; }

    /// <summary>
    /// バフ状態を判定するインデックス
    /// </summary>
    protected enum BuffStatusType
    {
        /// <summary>
        /// 攻撃力バフ
        /// </summary>
        Attack,

        /// <summary>
        /// 防御力バフ
        /// </summary>
        Defence,

        /// <summary>
        /// ターン延長
        /// </summary>
        ExtendTime,

        /// <summary>
        /// チェインアップ
        /// </summary>
        ChainUp,

        /// <summary>
        /// インデックスの最大数
        /// </summary>
        Max
    }

    /// <summary>
    /// バフのタイプ
    /// </summary>
    public enum BuffType
    {
        /// <summary>
        /// バフ未設定
        /// </summary>
        None = 0,

        /// <summary>
        /// 攻撃力バフ
        /// </summary>
        AttackUp,

        /// <summary>
        /// 攻撃力デバフ
        /// </summary>
        AttackDown,

        /// <summary>
        /// 防御バフ
        /// </summary>
        DefenceUp,

        /// <summary>
        /// 防御デバフ
        /// </summary>
        DefenceDown,

        /// <summary>
        /// ターン延長
        /// </summary>
        ExtendTime,

        /// <summary>
        /// チェインアップ
        /// </summary>
        ChainUp,

        /// <summary>
        /// インデックスの最大数
        /// </summary>
        Max
    }

    //================================================================
    // PrivateMethods
    //================================================================

    private void CheckBuffStatus()
    {
        // バフの種類の数を数える
        if (AttackBuff.turn > 0)
        {
            // A positive value selects the up icon; zero or a negative value with turns left
            // selects the down icon. Example: turn 3 and value -10 give AttackDown.
            buffList.Add(AttackBuff.value > 0 ? BuffType.AttackUp : BuffType.AttackDown);
        }

        if (DefenceBuff.turn > 0)
        {
            buffList.Add(DefenceBuff.value > 0 ? BuffType.DefenceUp : BuffType.DefenceDown);
        }

        // Extend time and chain up each have a single icon, whatever their value.
        if (ExtendTimeBuff.turn > 0)
        {
            buffList.Add(BuffType.ExtendTime);
        }

        if (ChainUpBuff.turn > 0)
        {
            buffList.Add(BuffType.ChainUp);
        }

        // When nothing is active, isUpdate is left as it was, so the root stays hidden until a
        // later check finds a buff.
        if (buffList.Count > 0)
        {
            buff.SetActive(true);
            elapsedTime = 0.0f;
            statusCount = 0;
            // Each rebuild restarts display at the first collected entry with a fresh timer.
            currentViewType = buffList[statusCount];

            // バフ表示を設定
            SetBuffStatus();

            // Nothing clears this flag afterward. From then on, rebuilds happen only at the end of
            // a cycle, or every ChangeMargin seconds while the list is empty.
            isUpdate = true;
        }
        else
        {
            buff.SetActive(false);
        }
    }

    private void SetBuffStatus()
    {
        // The turn label reads from the same status that produced the type. Any other type,
        // including None, sets both the sprite name and the label to empty.
        switch (currentViewType)
        {
            case BuffType.AttackUp:
                buffIcon.spriteName = BuffIconAttackUp;
                turnLabel.text = AttackBuff.turn.ToString();
                break;

            case BuffType.AttackDown:
                buffIcon.spriteName = BuffIconAttackDown;
                turnLabel.text = AttackBuff.turn.ToString();
                break;

            case BuffType.DefenceUp:
                buffIcon.spriteName = BuffIconDefenceUp;
                turnLabel.text = DefenceBuff.turn.ToString();
                break;

            case BuffType.DefenceDown:
                buffIcon.spriteName = BuffIconDefenceDown;
                turnLabel.text = DefenceBuff.turn.ToString();
                break;

            case BuffType.ExtendTime:
                buffIcon.spriteName = BuffIconExtendTime;
                turnLabel.text = ExtendTimeBuff.turn.ToString();
                break;

            case BuffType.ChainUp:
                buffIcon.spriteName = BuffIconChainUp;
                turnLabel.text = ChainUpBuff.turn.ToString();
                break;

            default:
                buffIcon.spriteName = string.Empty;
                turnLabel.text = string.Empty;
                break;
        }
    }

    //================================================================
    // UnityMessages
    //================================================================

    private void Update()
    {
        if (isUpdate)
        {
            // Accumulates until ChangeMargin is reached, and then the next entry is shown.
            elapsedTime += Time.deltaTime;

            // 1.5秒でアイコン表示を更新する
            if (elapsedTime < ChangeMargin)
            {
                return;
            }

            statusCount++;
            elapsedTime = 0.0f;
            // Example: with AttackUp and ChainUp listed, ChainUp shows at 1.5 s; at 3 s the index
            // reaches 2, which triggers a rebuild, and display restarts from the first entry.
            if (statusCount >= buffList.Count)
            {
                currentViewType = BuffType.None;
                // Clearing first is required because CheckBuffStatus appends to the list; without
                // it, entries would repeat.
                buffList.Clear();
                CheckBuffStatus();
            }
            else
            {
                currentViewType = buffList[statusCount];
                SetBuffStatus();
            }
        }
        else
        {
            // Before the first buff is found, the properties are polled every frame.
            CheckBuffStatus();
        }
    }
}
