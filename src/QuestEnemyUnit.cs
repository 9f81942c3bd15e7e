/*
 * Runs one enemy in a quest battle: it places itself on a fixed grid of slots, tracks its HP,
 * picks and runs actions, and plays damage and death effects. Awake must run before Init, because
 * the PositionType setter reads Nodes. Assigning Data hooks the status events and builds the
 * passive effect manager, and Start connects the MotionPlayable animation callbacks to the
 * arrival, hit and finish handlers. Two HP values are kept: Data.CurrentHP is the real HP, and
 * tmpHP is a predicted HP that combo hits lower ahead of the real damage. Actions come from
 * QuestEnemyActionCtrl, and OnFinishAction resets the turn countdown and hands control back to the
 * controller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Peldaria;
using Jalvezo;
using Jalvezo.Common;
using Jalvezo.ModelManage;
using Jalvezo.Utils;

/// <summary>
/// Read-only view of a unit's data, attack and max HP. QuestEnemyUnit answers all three from its
/// master data.
/// </summary>
public interface IUnit
{
    QuestUnitData UnitData { get; }
    int Attack { get; }
    int MaxHp { get; }
}

public class QuestEnemyUnit : MonoBehaviour, IUnit, IQuestUnit
{
    /// <summary>
    /// Values after CenterBack are numbered implicitly: Left is 2, LeftBack 3, CenterLeft 4, Right
    /// 5, RightBack 6 and CenterRight 7.
    /// </summary>
    public enum QuestEnemyPositionType
    {
        Center = 0,
        CenterBack = 1,
        Left = 2,
        LeftBack,
        CenterLeft,
        Right,
        RightBack,
        CenterRight
    }
    
    public enum SkillEvent
    {
        Start = 0,
        InstatiateEffect = 1,
        DestroyEffect = 2,
        Finish = 3
    }

    /// <summary>
    /// Tint applied to every skinned mesh while IsBlackout is true; normalColor (white) restores
    /// the look.
    /// </summary>
    static readonly Color blackoutColor = new Color(0.4f, 0.4f, 0.4f);
    static readonly Color normalColor = new Color(1f, 1f, 1f);
    
    public Vector3 TouchAreaPosition { get { return touchAreaController.transform.localPosition; } }

    /// <summary>
    /// Set in Init and given the unit plus an item-drop delay and a coin-drop delay, which differ
    /// between small/middle and large enemies.
    /// </summary>
    public Action<QuestEnemyUnit, float, float> DeathHandler { get; set; }
    
    public bool IsReadyAction { get; private set; }
    public bool IsLast { get; set; }
    /// <summary>
    /// Reads the real HP, not tmpHP. It returns true only while CurrentHP is zero or less, and as a
    /// side effect latches isDead, which DamageAnimation and IsDeterminedToDie read.
    /// </summary>
    public bool IsDead
    {
        get
        {
            if(data.CurrentHP <= 0)
            {
                isDead = true;
                return isDead;
            }
            return false;
        }
    }
    
    /// <summary>
    /// True once the predicted HP is used up or death has been latched, so an enemy that queued
    /// combo hits will kill already counts as doomed.
    /// </summary>
    public bool IsDeterminedToDie { get { return (tmpHP <= 0 || isDead); } }
    
    #region Cosntant
    Action<QuestEnemyUnit> arrivalHandler;
    Action actionFinishHandler;
    Action<string> actionHitHandler;
    
    Vector3 originalPosition;
    Animator animator;
    SkinnedMeshRenderer[] meshes;
    QuestEnemyData data;
    QuestEnemyPositionType positionType;
    MotionPlayable motionPlayable;
    GameObject stunEffect;
    GameObject constantEffect;
    
    /// <summary>
    /// Predicted HP: copied from CurrentHP when Data is assigned and after Heal, lowered by
    /// TemporaryDamage, and zeroed by lethal Damage.
    /// </summary>
    int tmpHP;
    bool isDead;
    bool isBlackout;
    
    EnemyActionBase action;
    public EnemyModelNodes Nodes;
    public int NumOfHitShortRangeAttack;
    QuestEnemyUnitCtrl controller;
    QuestEnemyUnitTouchAreaController touchAreaController;
    #endregion

    #region Property
    public bool IsBlackout
    {
        get
        {
            return isBlackout;
        }
        set
        {
            // Skips the material writes when the value has not changed. Reading Renderer.material
            // gives each renderer its own material instance.
            if(isBlackout != value)
            {
                isBlackout = value;
                var color = isBlackout ? blackoutColor : normalColor;
                // meshes is filled in Start, so this setter needs Start to have run.
                for(int i = 0; i < meshes.Length; i++)
                {
                    meshes[i].GetComponent<Renderer>().material.color = color;
                }
            }
        }
    }
    public QuestEnemyPositionType PositionType
    {
        get
        {
            return positionType;
        }
        set
        {
            positionType = value;
            var position = Vector3.zero;
            
            // Front-row slots sit at z 8.5 and back-row slots at z 11; sides use x ±2.5 and inner
            // slots x ±1.5. Center is also the default when no case matches.
            switch(positionType)
            {
            case QuestEnemyPositionType.Right:
                position = new Vector3(2.5f, 0f, 8.5f);
                break;
            case QuestEnemyPositionType.RightBack:
                position = new Vector3(2.5f, 0f, 11f);
                break;
            case QuestEnemyPositionType.Left:
                position = new Vector3(-2.5f, 0f, 8.5f);
                break;
            case QuestEnemyPositionType.LeftBack:
                position = new Vector3(-2.5f, 0f, 11f);
                break;
            case QuestEnemyPositionType.CenterRight:
                position = new Vector3(1.5f, 0f, 8.5f);
                break;
            case QuestEnemyPositionType.CenterLeft:
                position = new Vector3(-1.5f, 0f, 8.5f);
                break;
            case QuestEnemyPositionType.Center:
                position = new Vector3(0f, 0f, 8.5f);
                break;
            case QuestEnemyPositionType.CenterBack:
                position = new Vector3(0f, 0f, 11f);
                break;
            }
            
            // Shifts depth by the BirthNode's world z and writes a world-space position. For
            // example, Center with the BirthNode at world z 1.0 puts the root at z 7.5.
            position.z -= Nodes.BirthNode.transform.position.z;
            transform.position = position;
        }
    }
    
    public QuestEnemyData Data
    {
        get
        {
            return data;
        }
        set
        {
            // Seeds tmpHP from the real HP so predictions start in sync, subscribes the
            // status-change handlers, and gives the data a fresh passive effect manager bound to
            // this unit.
            data = value;
            tmpHP = data.CurrentHP;
            data.ChangeAbnormalStatusHandler += OnChangeAbnormalState;
            data.ChangePoisonStatusHandler += OnChangePoisonStatus;
            data.ChangeStunStatusHandler += OnChangeStunStatus;
            data.ChangeSealStatusHandler += OnChangeSealStatus;
            data.PassiveEffectManager = new UnitPassiveEffectManager();
            data.PassiveEffectManager.Init(this);
        }
    }

    public bool IsValidAttack
    {
        get
        {
            // False once predicted HP reaches zero, so an enemy already finished off by pending
            // hits is not a valid attack target.
            if(tmpHP <= 0) {
                return false;
            }
            return true;
        }
    }
    
    public bool IsEraseShadowArrivalStart
    {
        get
        {
            // Returns true if the "arrival" state has an OnAction event at time 0 whose extra is
            // "EraseShadow". It needs motionPlayable, which is set in Start.
            foreach(var stateInfo in motionPlayable.ModelInfo.stateInfos) {
                if(stateInfo.stateName.Equals("arrival")) {
                    foreach(var eventInfo in stateInfo.eventInfos) {
                        if(eventInfo.time == 0f && eventInfo.functionName.Equals("OnAction") && eventInfo.extra.Equals("EraseShadow")) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
    
    public bool IsEraseObjectArrivalStart
    {
        get
        {
            // Same scan as IsEraseShadowArrivalStart, but it matches the extra "EraseObject".
            foreach(var stateInfo in motionPlayable.ModelInfo.stateInfos) {
                if(stateInfo.stateName.Equals("arrival")) {
                    foreach(var eventInfo in stateInfo.eventInfos) {
                        if(eventInfo.time == 0f && eventInfo.functionName.Equals("OnAction") && eventInfo.extra.Equals("EraseObject")) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

    public MotionPlayable MotionPlayable
    {
        get
        {
            return motionPlayable;
        }
    }

    public int TemporaryHp { get { return tmpHP; } }
    #region Inheritance IUnit
    public IModelNode UnitNode
    {
        get
        {
            return Nodes;
        }
    }
    
    public QuestUnitData UnitData { get { return Data; } }
    public GameObject GameObject { get { return gameObject; } }
    
    public int Attack
    {
        get
        {
            return Data.Master.attack;
        }
    }
    
    public int MaxHp
    {
        get
        {
            return Data.Master.hp;
        }
    }
    
    public int TotalHp
    {
        get
        {
            return MaxHp;
        }
    }
    
    public int CurrentHp
    {
        get
        {
            return Data.CurrentHP;
        }
    }
    
    /// <summary>
    /// Uses the real HP rather than the predicted tmpHP.
    /// </summary>
    public int JudgeHp
    {
        get
        {
            return Data.CurrentHP;
        }
    }
    #endregion
    #endregion
    
    #region EventAnimation
    /// <summary>
    /// Called through MotionPlayable.ArrivalHandler. It fires the handler registered by Arriaval
    /// once, then clears it so a later arrival event does not notify again.
    /// </summary>
    void OnArraivalEnd()
    {
        if(arrivalHandler != null) {
            arrivalHandler(this);
        }
        arrivalHandler = null;
    }
    
    /// <summary>
    /// Gets the hit data from the animation event and passes its filepath to the current action's
    /// OnHit.
    /// </summary>
    void OnSkillHit(AnimationEvent args)
    {
        var hit = ModelManageUtility.GetHit(args);
        if(actionHitHandler != null) {
            actionHitHandler(hit.filepath);
        }
    }
    
    void OnSkillActionFinish()
    {
        // Status turns go down on every skill finish event, even with no handler set; the finish
        // handler itself is used once and then cleared.
        Data.DecrementTurnToAllStatus();
        if(actionFinishHandler != null) {
            actionFinishHandler();
            actionFinishHandler = null;
        }
    }
    
    /// <summary>
    /// Registered through action.SetEvent. It resets the countdown to the master turn count and, if
    /// the action has a description, calls controller.OnFinishAction only after the description
    /// callback runs. The action field is cleared right away; the callback does not read it.
    /// </summary>
    void OnFinishAction()
    {
        Data.Turn = Data.Master.turn;
        
        // description
        if(!string.IsNullOrEmpty(action.Description)) {
            controller.ShowActionDescription(action.Description, delegate()
            {
                controller.OnFinishAction();
            });
        }
        // not description
        else {
            controller.OnFinishAction();
        }
        
        action = null;
    }

    void OnChangePoisonStatus(bool isPoison)
    {
        if(isPoison)
        {
            QuestEffectManager.Instance.EnemyPoisonEffect(this);
            SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Status.PlayPoison);
        }
    }
    
    void OnChangeStunStatus(bool isStun)
    {
        if(isStun)
        {
            // Reuses a live stun effect so repeated stun notices don't stack effects, while the
            // sound still plays each time.
            if(stunEffect == null)
            {
                stunEffect = QuestEffectManager.Instance.EnemyStunEffect(this);
            }
            SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Status.PlayStun);
        } 
        else if(stunEffect != null)
        {
            QuestEffectManager.Instance.Destroy(stunEffect);
            stunEffect = null;
        }
    }
    
    void OnChangeSealStatus(bool isSeal)
    {
    }
    
    void OnChangeAbnormalState(bool isAbnormal)
    {
    }
    
    /// <summary>
    /// Middle-size enemies also come here, with isSizeSmall false, which picks the middle sound and
    /// effect.
    /// </summary>
    void DeathSmallEnemy(bool isSizeSmall = false)
    {
        if(isSizeSmall) {
            SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Enemy.PlayDeathSmall);
            QuestEffectManager.Instance.EnemySmallDeathEffect(this.gameObject);
        }
        else {
            SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Enemy.PlayDeathMiddle);
            QuestEffectManager.Instance.EnemyMiddleDeathEffect(this.gameObject);
        }
        
        // After the small-enemy delay, Death hides the object and the controller checks whether
        // every enemy is gone. DeathHandler, below, is called right away with the drop delays.
        TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfDestorySmallEnemy, delegate
        { 
            Death();
            controller.CheckEnemyAllDeath();
        }); 
        if(DeathHandler != null) {
            DeathHandler(this, QuestConstantManager.DelayTimeItemDropSmallEnemy, QuestConstantManager.DelayTimeCoinDropSmallEnemy);
        } 
    }
    
    void DeathLargeEnemy()
    {
        // For large enemies the all-dead check waits for the death effect's completion callback
        // instead of a timer.
        QuestEffectManager.Instance.EnemyLargeDeathEffect(this.gameObject, delegate() { 
            controller.CheckEnemyAllDeath();
        });
        
        TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfDestoryLargeEnemy, delegate { 
            Death();
        });
        
        // Hides the constant effect on its own delay, separate from the Death timer.
        TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfDismissEnemyConstantEffect, delegate {
            if(constantEffect != null) {
                constantEffect.gameObject.SetActive(false);
            }
        });
        
        if(DeathHandler != null) {
            DeathHandler(this, QuestConstantManager.DelayTimeItemDropLargeEnemy, QuestConstantManager.DelayTimeCoinDropLargeEnemy);
        }
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Enemy.PlayDeathLarge);
    }
    #endregion

    #region Unity Hook
    void Awake()
    {
        // Nodes is cached here because the PositionType setter and the constant-effect parenting
        // both read it.
        Nodes = GetComponent<EnemyModelNodes>();
        var enemyModelContainer = GetComponent<EnemyModelContainer>();
        
        if(enemyModelContainer != null
           && enemyModelContainer.ConstantEffect != null) {
            constantEffect = enemyModelContainer.ConstantEffect;
            // Moves the container's constant effect under AlwaysNode.
            Jalvezo.Utils.Unity.AddChild(Nodes.AlwaysNode, constantEffect);
        }
    }
    
    void Start()
    {
        animator = GetComponent<Animator>();
        meshes = GetComponentsInChildren<SkinnedMeshRenderer>();
        motionPlayable = GetComponent<MotionPlayable>();
        // These subscriptions route animation events into OnArraivalEnd, OnSkillActionFinish and
        // OnSkillHit.
        motionPlayable.ArrivalHandler += OnArraivalEnd;
        motionPlayable.SkillActionFinishHandler += OnSkillActionFinish;
        motionPlayable.SkillHitHandler += OnSkillHit;
    }

    void Update()
    {
    }
    #endregion

    public void Init(QuestEnemyUnitCtrl controller, Transform parent, QuestEnemyPositionType positionType, float offsetX, int layer, Action<QuestEnemyUnit, float, float> deathHandler)
    {
        this.controller = controller;
        DeathHandler = deathHandler;
        transform.parent = parent;
        transform.localRotation = Quaternion.identity;
        // The PositionType setter places the unit at its slot in world space after the parent is
        // set.
        PositionType = positionType;
        if(offsetX != 0)
        {
            Vector3 p = transform.position;
            // CenterLeft is pushed by -offsetX and every other slot by +offsetX. For example, an
            // offsetX of 0.5 moves CenterLeft from x -1.5 to -2.0 and CenterRight from 1.5 to 2.0.
            p.x += PositionType == QuestEnemyPositionType.CenterLeft ? -offsetX : offsetX;
            transform.position = p;
        }
        Unity.SetLayer(transform, 0);
        Unity.SetLayer<SkinnedMeshRenderer>(transform, layer);
    }
    
    /// <summary>
    /// アクションを実行する
    /// </summary>
    public void InvokeAction(QuestEnemyAction enemyAction, List<QuestCharacterUnit> target, List<QuestPanel> panels, List<bool> stateChangeFlags)
    {
         // Clears the ready flag so UpdateTurn must make it true again before the next action.
         IsReadyAction = false;
        action = QuestEnemyActionCtrl.Instance.CreateAction(this, enemyAction, target, panels, stateChangeFlags);
        action.SetEvent(OnFinishAction);
        // Hit and finish handlers are stored before Invoke so that animation events raised by the
        // action find them.
        actionHitHandler = action.OnHit;
        actionFinishHandler = action.OnActionFinish;
        action.Invoke();
        // Removes one-shot triggered actions so GetExecuteAction will not pick them again.
        RemoveTriggerAction(enemyAction);
    }

    #region EnemyAction
    /// <summary>
    /// そのタイミングで実行すると決まっているアクションを返す
    /// </summary>
    public QuestEnemyAction GetExecuteAction()
    {
        // Order of priority: preemptive, then encounter, then only the first at-hp-low entry, then
        // the first matching in-hp-low entry, then a default action.
        if(Data.PreemptiveAction != null) {
            return Data.PreemptiveAction;
        }
        if(Data.EncountAction != null) {
            return Data.EncountAction;
        }
        // The threshold is MaxHp times TriggerValue, truncated. With MaxHp 1000 and TriggerValue
        // 0.3 the threshold is 300, so CurrentHp 300 triggers it.
        if(Data.AtHpLowAction != null && Data.AtHpLowAction.Count > 0 && CurrentHp <= (int)(MaxHp * Data.AtHpLowAction[0].TriggerValue)) {
            return Data.AtHpLowAction[0];
        }
        if(Data.InHpLowAction != null && Data.InHpLowAction.Count > 0) {
            foreach(var each in Data.InHpLowAction) {
                if(CurrentHp <= (int)(MaxHp * each.TriggerValue)) {
                    return each;
                }
            }
        }
        if(Data.DefaultAction.Count > 1) {
            // Random.Range with ints excludes the upper bound, so every index of DefaultAction can
            // be chosen. DefaultAction needs at least one entry.
            return Data.DefaultAction[UnityEngine.Random.Range(0, Data.DefaultAction.Count)];
        }
        return Data.DefaultAction[0];
    }
    
    /// <summary>
    /// 指定したアクションが何番目に出現するか
    /// </summary>
    public int GetActionIndex(QuestEnemyAction action)
    {
        // Returns -1 when the action is not in RestActions.
        return Data.RestActions.IndexOf(action);
    }
    #endregion
    
    /// <summary>
    /// 連撃用のダメージ
    /// </summary>
    public void TemporaryDamage(int damage)
    {
        // Damage equal to tmpHP counts as lethal. UpdateLastArrive is called only on the step from
        // positive to zero: tmpHP 50 with damage 80 becomes 0 and notifies once, and later hits at
        // 0 do nothing.
        if(tmpHP <= damage)
        {
            if(tmpHP > 0) 
            {
                controller.UpdateLastArrive();
                tmpHP = 0;
            }
        }
        else
        {
            tmpHP -= damage;
        }
    }

    public void Arriaval(Action<QuestEnemyUnit> handler)
    {
        arrivalHandler = handler;
    }

    public void DamageAnimation()
    {
        if(!isDead)
        {
            // Restarts the damage clip from time 0 on layer 0 so quick hits replay it.
            animator.Play("damage", 0, 0f);
        }
    }

    public void PlayAction(int actionNumber)
    {
        // Fires the animator trigger "action_" followed by the number, e.g. "action_2".
        animator.SetTrigger("action_" + actionNumber);
    }
    
    public void DeathAnimation()
    {
        animator.SetBool("death", true);
        animator.Play("death");
    }

    public void Death()
    {
        // Zeroes the real HP, shrinks and hides the object, and removes the touch area so it can
        // no longer be tapped.
        Data.CurrentHP = 0;
        transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        if(touchAreaController != null)
        {
            GameObject.Destroy(touchAreaController.gameObject);
        }
    }
    
    public void InvokePoison()
    {
        // Poison damage is a truncated fraction of MaxHp: MaxHp 1000 at rate 0.1 gives 100. It is
        // applied to tmpHP first, then to the real HP with no attacker, so the type is Neutral.
        int value = (int)(MaxHp * QuestConstantManager.Instance.PosionDamageRateEN);
        QuestEffectManager.Instance.EnemyPoisonEffect(this);
        TemporaryDamage(value);
        Damage(value, null, false);
    }
    public void CreateTouchArea(GameObject parent, float bottomBorder, Camera camera, Action<QuestEnemyUnit> clickEvent, Action<QuestEnemyUnit> longPressEvent)
    {
        touchAreaController = QuestEnemyUnitTouchAreaController.Create(this, parent, bottomBorder, camera, clickEvent, longPressEvent);
    }
    
    public void UpdateTurn()
    {
        // The countdown only advances while not stunned. The unit is ready when Turn plus the stun
        // turns equals 0, e.g. Turn 1 with no stun goes to 0 and becomes ready. Otherwise status
        // turns go down here, and a ready unit's statuses go down in OnSkillActionFinish instead.
        if(Data.StunStatus.turn <= 0) {
            Data.Turn--;
        }
        
        if(Data.Turn + Data.StunStatus.turn == 0) {
            IsReadyAction = true;
        } else {
            Data.DecrementTurnToAllStatus();
        }
    }

    public void EndAction()
    {
        IsReadyAction = false;
    }
    
    /// <summary>
    /// Damage the specified value.
    /// </summary>
    public void Damage(int value, QuestDamageType type = QuestDamageType.Neutral)
    {
        // The number and animation are shown before HP changes; on the killing blow isDead is
        // still false, so the damage clip still plays.
        controller.ShowDamage(this, value, type);
        DamageAnimation();
        // A lethal hit clamps both HP values to 0; OnDeath is not called here when IsLast is set.
        if(Data.CurrentHP - value <= 0)
        {
            Data.CurrentHP = 0;
            tmpHP = 0;
            if(!IsLast) 
            {
                OnDeath();
            }
        }
        else
        {
            Data.CurrentHP -= value;
        }
    }

    public void Damage(int value, QuestCharacterUnit character, bool isEnableFumble)
    {
        // A null character means Neutral, and Fumble is turned into Neutral unless isEnableFumble
        // is true.
        QuestDamageType type = QuestDamageType.Neutral;
        if(character != null) {
            type = QuestDamageManager.DamageType(character, this);
            if(type == QuestDamageType.Fumble && isEnableFumble == false) {
                type = QuestDamageType.Neutral;
            }
        }
        Damage(value, type) ;
    }
    
    /// <summary>
    ///  When I die
    /// </summary>
    public void OnDeath()
    {
        // isDead is set first so later DamageAnimation calls no longer play the damage clip.
        isDead = true;
        DeathAnimation();
        
        switch(Data.ModelMaster.size)
        {
        case EnemySize.small:
        case EnemySize.middle:
            DeathSmallEnemy(Data.ModelMaster.size == EnemySize.small);
            break;
        case EnemySize.large:
            DeathLargeEnemy();
            break;
        }
    }

    public void Heal(int value)
    {
        // HealFixedValue is added to every heal: value 100 with fixed 20 adds 120. tmpHP is then
        // synced to the real HP.
        int heal = value + data.HealFixedValue;
        data.CurrentHP += heal;
        tmpHP = data.CurrentHP;
    }
    
    public void Damage(int value, IQuestUnit attackUnit)
    {
        QuestDamageType type = QuestDamageType.Neutral;
        if(attackUnit != null) {
            // Unlike the character overload, this path never filters out Fumble.
            var attacker = attackUnit as QuestCharacterUnit;
            type = QuestDamageManager.DamageType(attacker, this);
        }
        Damage(value, type);
    }

    private void RemoveTriggerAction(QuestEnemyAction action)
    {
        // Preemptive and encounter slots are cleared. at_hp_low entries leave their list, so the
        // next one becomes entry 0 for GetExecuteAction. Other triggers stay in RestActions.
        switch(action.trigger)
        {
        case QuestEnemyAttackTrigger.preemptive:
            Data.PreemptiveAction = null;
            Data.RestActions.Remove(action);
            break;
        case QuestEnemyAttackTrigger.at_encounted:
            Data.EncountAction = null;
            Data.RestActions.Remove(action);
            break;
        case QuestEnemyAttackTrigger.at_hp_low:
            Data.AtHpLowAction.Remove(action);
            Data.RestActions.Remove(action);
            break;
        }
    }
}
