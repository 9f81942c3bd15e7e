/*
 * Base battle state for a quest unit: timed statuses for poison, seal, stun, attack and defense
 * buffs, chain up, abnormal protection and HP regeneration, plus passive rates and change
 * handlers. Each status carries a remaining turn count and a value. DecrementTurnStatus lowers the
 * count and clears the value when the count reaches zero. The Decrement methods group the statuses
 * by the point in battle at which they tick. Handlers compare the state before and after, so they
 * fire only on a change. Random checks use one static generator shared by all units.
 */
using UnityEngine;

using System;

public class QuestUnitData
{
	protected float passiveAttackRate = 0.0f;
	
	private float passiveDefenseRate = 0.0f;
	
	private QuestUnitStatus poisonStatus = new QuestUnitStatus(0, 0);
	
	private QuestUnitStatus sealStatus = new QuestUnitStatus(0, 0);
	
	protected QuestUnitStatus stunStatus = new QuestUnitStatus(0, 0);
	
	private QuestUnitStatus attackBuffStatus = new QuestUnitStatus(0, 0);
	
	private QuestUnitStatus defenseBuffStatus = new QuestUnitStatus(0, 0);
	
	private QuestUnitStatus chainUpStatus = new QuestUnitStatus(0, 0);
	
	private QuestUnitStatus protectAbnormalStatus = new QuestUnitStatus(0, 0);
	
	private QuestUnitStatus hpRegenerationStatus = new QuestUnitStatus(0, 0);
	
	/// <summary>
	/// Shared by every unit and assigned only in SetRandomSeed, so that must run before any
	/// Decision, DecisionInvoke or IsProtectionAbnormal call; because the sequence is shared,
	/// results depend on the order of calls across units.
	/// </summary>
	private static System.Random autoSkillRandom;
	
	public QuestUnitData() {}
	
	public static void SetRandomSeed(int seed)
	{
		QuestUnitData.autoSkillRandom = new System.Random(seed);
	}
	
	public QuestUnitStatus PoisonStatus {
		get {
			return this.poisonStatus;
		}
	}
	
	public QuestUnitStatus SealStatus {
		get {
			return this.sealStatus;
		}
	}
	
	public QuestUnitStatus StunStatus {
		get {
			return this.stunStatus;
		}
	}
	
	public UnitPassiveEffectManager PassiveEffectManager { get; set; }
	
	public UnitCounterSkillManager CounterSkillManager { get; set; }
	
	public QuestUnitStatus AttackBuffStatus {
		get {
			return this.attackBuffStatus;
		} set {
			this.attackBuffStatus = value;
		}
	}
	
	public QuestUnitStatus DefenseBuffStatus {
		get {
			return this.defenseBuffStatus;
		} set {
			this.defenseBuffStatus = value;
		}
	}
	
	public QuestUnitStatus ChainUpStatus {
		get {
			return this.chainUpStatus;
		} set {
			this.chainUpStatus = value;
		}
	}
	
	public QuestUnitStatus ProtectAbnormalStatus {
		get {
			return this.protectAbnormalStatus;
		} set {
			this.protectAbnormalStatus = value;
		}
	}
	
	public QuestUnitStatus HpRegenerationStatus {
		get {
			return this.hpRegenerationStatus;
		} set {
			this.hpRegenerationStatus = value;
		}
	}
	
	public virtual float AttackRate {
		get {
			float baseRate = 100.0f;
			// Reduces to the passive rate plus the buff value; passive 0.2 and buff 0.3 give 0.5.
			// The setter writes only the passive part.
			return (this.passiveAttackRate * baseRate + this.attackBuffStatus.value * baseRate) / baseRate;
		} set {
			this.passiveAttackRate = value;
		}
	}
	
	public int AttackFixedValue { get; set; }
	
	public float DefenseRate {
		get {
			float rate = 100.0f;
			// Same sum as AttackRate: the passive rate plus the defense buff value.
			return (passiveDefenseRate * rate + defenseBuffStatus.value * rate) / rate;
		} set {
			this.passiveDefenseRate = value;
		}
	}
	
	public int DefenseFixedValue { get; set; }
	
	public float HpRate { get; set; }
	
	public int HpFixedValue { get; set; }
	
	public float FreezeRegistTime { get; set; }
	
	public int SkillCountBoost { get; set; }
	
	public int HealFixedValue { get; set; }
	
	public bool IsThrowProtectionStatus { get; set; }
	
	public Action<bool> ChangeAbnormalStatusHandler { get; set; }
	
	public Action<bool> ChangePoisonStatusHandler { get; set; }
	
	public Action<bool> ChangeStunStatusHandler { get; set; }
	
	public Action<bool> ChangeSealStatusHandler { get; set; }
	
	public Action ProtectAbnormalStatusHandler { get; set; }
	
	public bool IsPoison {
		get {
			return 0 < this.poisonStatus.turn;
		}
	}
	
	public virtual bool IsStun {
		get {
			return 0 < this.stunStatus.turn;
		}
	}
	
	public bool IsSeal {
		get {
			return 0 < this.sealStatus.turn;
		}
	}
	
	public bool IsAbnormal {
		get {
			// Uses the virtual IsStun, so a subclass's own stun rule also feeds this check.
			return IsPoison || IsStun || IsSeal;
		}
	}
	
	public bool IsDebuff {
		get {
			// Any negative buff value counts as a debuff, however many turns remain.
			return this.attackBuffStatus.value < 0.0f || this.defenseBuffStatus.value < 0.0f;
		}
	}
	
	/// <summary>
	/// Ticks the buffs and the abnormal statuses together; HP regeneration is not ticked here.
	/// </summary>
	public void DecrementTurnToAllStatus()
	{
		DecrementTurnStatus(ref this.attackBuffStatus);
		DecrementTurnStatus(ref this.defenseBuffStatus);
		DecrementTurnStatus(ref this.chainUpStatus);
		DecrementTurnStatus(ref this.protectAbnormalStatus);
		DecrementTurnToAbnormalStatus();
	}

	public void DecrementTurnOnActionEnd()
	{
		// Captured before ticking so the combined handler fires only when the state changes from
		// true to false.
		bool isAbnormal = IsAbnormal;
		
		// Action-end ticks cover attack buff, chain up, stun and seal; the rest tick in
		// DecrementTurnOnTurnEnd.
		DecrementTurnStatus(ref attackBuffStatus);
		DecrementTurnStatus(ref chainUpStatus);
		DecrementStunTurn();
		DecrementSealTurn();
			
		if(isAbnormal && !IsAbnormal && ChangeAbnormalStatusHandler != null)
			ChangeAbnormalStatusHandler(false);
	}

	public void DecrementTurnOnTurnEnd()
	{
		bool isAbnormal = IsAbnormal;
		
		// Turn-end ticks cover defense buff, abnormal protection, HP regeneration and poison.
		DecrementTurnStatus(ref defenseBuffStatus);
		DecrementTurnStatus(ref protectAbnormalStatus);
		DecrementTurnStatus(ref hpRegenerationStatus);
		DecrementPoisonTurn();
		
		if(isAbnormal && !IsAbnormal && ChangeAbnormalStatusHandler != null)
			ChangeAbnormalStatusHandler(false);
	}
	
	public void DecrementTurnToDebuffAndAbnormalStatus()
	{
		// Negative buffs are cleared outright here rather than ticked down; positive buffs are
		// left alone.
		if(this.attackBuffStatus.value < 0)
			RefreshStatus(ref this.attackBuffStatus);
			
		if(this.defenseBuffStatus.value < 0)
			RefreshStatus(ref this.defenseBuffStatus);
			
		DecrementTurnToAbnormalStatus();
	}
	
	/// <summary>
	/// Cuts only negative buffs by turn, clamped at 0; the value is cleared when turn reaches 0.
	/// </summary>
	public void HealDebuff(int turn)
	{
		if(this.attackBuffStatus.value < 0)
		{
			// For example, 3 turns healed by 5 gives max(0, -2) = 0, which clears the debuff;
			// healed by 1, it keeps 2 turns and its value.
			this.attackBuffStatus.turn = Mathf.Max(0, this.attackBuffStatus.turn - turn);
			if(this.attackBuffStatus.turn <= 0)
				RefreshStatus(ref this.attackBuffStatus);
		}
		if(this.defenseBuffStatus.value < 0)
		{
			this.defenseBuffStatus.turn = Mathf.Max(0, this.defenseBuffStatus.turn - turn);
			if(this.defenseBuffStatus.turn <= 0)
				RefreshStatus(ref this.defenseBuffStatus);
		}
	}
	
	public void DecrementTurnToAbnormalStatus()
	{
		bool isAbnormal = IsAbnormal;
		
		// Each helper raises its own handler on a change; the combined handler is checked after
		// all three.
		DecrementSealTurn();
		DecrementStunTurn();
		DecrementPoisonTurn();
			
		if(isAbnormal && !IsAbnormal && ChangeAbnormalStatusHandler != null)
			ChangeAbnormalStatusHandler(false);
	}
	
	public virtual void RefreshStun()
	{
		// Clears stun whatever turns remain and raises the handler with false even if the unit was
		// not stunned.
		RefreshStatus(ref stunStatus);
		
		if(ChangeStunStatusHandler != null)
			ChangeStunStatusHandler(false);
	}
	
	public virtual void RefreshAbnormalStatus()
	{
		// All three statuses are cleared and every handler is raised with false, without checking
		// the previous state.
		RefreshStatus(ref poisonStatus);
		RefreshStatus(ref sealStatus);
		RefreshStatus(ref stunStatus);
		
		if(ChangePoisonStatusHandler != null)
			ChangePoisonStatusHandler(false);
		if(ChangeStunStatusHandler != null)
			ChangeStunStatusHandler(false);
		if(ChangeSealStatusHandler != null)
			ChangeSealStatusHandler(false);
		if(ChangeAbnormalStatusHandler != null)
			ChangeAbnormalStatusHandler(false);
	}
	
	public bool IsProtectionAbnormal(QuestProbabiliityType type)
	{
		// Rolls 0 to 99 and passes the protection value as a whole percentage, so 0.25 becomes 25;
		// a non-negative result from Dicision counts as protected. PassiveEffectManager must
		// already be set.
		bool isProtection = 0 <= PassiveEffectManager.Dicision(type, autoSkillRandom.Next(100), (int) (this.protectAbnormalStatus.value * 100.0f));
		
		if(isProtection && ProtectAbnormalStatusHandler != null)
			ProtectAbnormalStatusHandler();
		
		return isProtection;
	}
	
	public void SetAbnormalStatus(QuestProbabiliityType type, int turn = 0)
	{
		// The combined handler is told true before the dispatch, even for a type that no case
		// handles.
		if(ChangeAbnormalStatusHandler != null)
			ChangeAbnormalStatusHandler(true);
		
		switch(type)
		{
			case QuestProbabiliityType.Poison:
			SetPosion(turn); break;
			case QuestProbabiliityType.Stun:
			SetStun(turn); break;
			case QuestProbabiliityType.Seal:
			SetSeal(turn); break;
		}
	}
	
	public int Decision(QuestProbabiliityType type)
	{
		// Same roll with no extra percentage; DecisionInvoke reduces it to the same non-negative
		// test.
		return PassiveEffectManager.Dicision(type, autoSkillRandom.Next(100), 0);
	}
	
	public bool DecisionInvoke(QuestProbabiliityType type)
	{
		return 0 <= PassiveEffectManager.Dicision(type, autoSkillRandom.Next(100), 0);
	}
	
	public void CalculateChainToBuffs()
	{
		PassiveEffectManager.CalculateChainToBuffs();
	}
	
	public int CalculateChainToHeal()
	{
		return PassiveEffectManager.CalculateChainToHeal();
	}
	
	protected void SetPosion(int turn)
	{
		if(ChangePoisonStatusHandler != null)
			ChangePoisonStatusHandler(true);
		
		// The poison length comes from QuestConstantManager's PoisonValidTurn and replaces any
		// remaining turns.
		this.poisonStatus.turn = QuestConstantManager.Instance.PoisonValidTurn;
	}
	
	protected virtual void SetStun(int turn)
	{
		if(0 < turn)
		{
			if(ChangeStunStatusHandler != null)
				ChangeStunStatusHandler(true);
		
			// Stun turns add up, so 2 remaining plus a new 3 gives 5; zero or negative input does
			// nothing.
			this.stunStatus.turn += turn;
		}
	}
	
	protected void SetSeal(int turn)
	{
		if(0 < turn)
		{
			if(ChangeSealStatusHandler != null)
				ChangeSealStatusHandler(true);
			
			// Seal replaces the remaining turns instead of adding to them.
			this.sealStatus.turn = turn;
		}
	}
	
	protected void DecrementPoisonTurn()
	{
		// The before-and-after check makes the handler fire only when poison actually ends.
		bool isAbnormal = IsPoison;
		
		DecrementTurnStatus(ref this.poisonStatus);
		
		if(isAbnormal && !IsPoison && ChangePoisonStatusHandler != null)
			ChangePoisonStatusHandler(false);
	}
	
	protected virtual void DecrementStunTurn()
	{
		bool isAbnormal = IsStun;
		
		DecrementTurnStatus(ref this.stunStatus);
		
		if(isAbnormal && !IsStun && ChangeStunStatusHandler != null)
			ChangeStunStatusHandler(false);
	}
	
	protected void DecrementSealTurn()
	{
		bool isAbnormal = IsSeal;
		
		DecrementTurnStatus(ref this.sealStatus);
		
		if(isAbnormal && !IsSeal && ChangeSealStatusHandler != null)
			ChangeSealStatusHandler(false);
	}
	
	protected void DecrementTurnStatus(ref QuestUnitStatus status)
	{
		// Counts already at zero are left alone, so ticking never goes negative. The value is
		// zeroed on the tick that reaches zero; for example turn 1 with value 0.3 becomes turn 0
		// with value 0.
		if(0 < status.turn)
		{
			status.turn--;
			
			if(status.turn <= 0)
				status.value = 0.0f;
		}
	}
	
	private void RefreshStatus(ref QuestUnitStatus status)
	{
		// Ends a status at once without raising any handler; callers raise handlers themselves
		// when needed.
		status.turn = 0;
		status.value = 0.0f;
	}
}
