/*
 * Runs the player's party of character units in a quest battle: it places them on anchors
 * projected from the puzzle panels, keeps their turn order, links chains, fires staggered attacks,
 * applies panel and status effects, and handles party death. CreateAnchor should run before
 * Initialize, because InitCharacters and every move read anchors through GetAnchorPosition, which
 * returns Vector3.zero for an anchor that was never created. The class state is the unit list, the
 * chain effect list, the locked targetEnemy, the stored attack handler and the death flags.
 * AttackAll hands off to InvokeAttack for each attacker, and only the last attacker reaches
 * FinishAttackAll. Death only raises IsDeadNow, and the next Update runs the death sequence once.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestUnitCtrl : MonoBehaviour
{
	/// <summary>
	/// Called with each moved unit and its destination panel after every move; it stays null until
	/// a listener assigns it.
	/// </summary>
	public System.Action<QuestCharacterUnit, QuestPanelIndex> MoveToPanelHandler { get; set; }
	public System.Action MoveToPanelHandlerForMulti { get; set; }
	public System.Action MoveToStartPanelHandler { get; set; }
	public System.Action PlayerDeathHandler { get; set; }
	public List<QuestCharacterUnit> CharacterUnits { get { return characterUnits; } }
	public List<QuestPanelIndex> UnitDefaultPos { get { return unitDefaultPos; } }
	/// <summary>
	/// Integer percentage of the party's remaining HP, truncated; for example 450 of 600 gives 75.
	/// battleInfo is only assigned in Initialize.
	/// </summary>
	public int HpRemain { get { return (int)(((float)battleInfo.CurrentHP / (float)battleInfo.TotalHP) * 100); } }
	/// <summary>
	/// Stays true from the first Death call until Revival; IsDeadNow is the one-shot flag that
	/// Update clears after it plays the death sequence.
	/// </summary>
	public bool IsDead { get; private set; }
	/// <summary>
	/// True only when every unit is stunned; an empty list also yields true.
	/// </summary>
	public bool IsAllStun
	{
		get
		{
			bool isAllStun = true;
			foreach (var unit in characterUnits)
			{
				if (!unit.Data.IsStun)
				{
					isAllStun = false;
				}
			}

			return isAllStun;
		}
	}
	public GameObject[,] Anchors { get { return anchors; } }
	public bool IsDeadNow { get; private set; }

	/// <summary>
	/// Chain counts up to this value create a single link effect; counts from 6 to 9 swap the
	/// oldest effect for a two-chain effect; higher counts add no link effect.
	/// </summary>
	private static readonly int ChainEffectChangeBorder = 5;
	private static readonly int ChainEffectMax = ChainEffectChangeBorder + 4;
	/// <summary>
	/// Seconds between successive attackers in AttackAll; three attackers start at 0, 0.3 and 0.6.
	/// </summary>
	private static readonly float AttackDisplaceTime = 0.3f;
	/// <summary>
	/// Seconds after the death sequence before the collected death voices play.
	/// </summary>
	private static readonly float DeathVoiceDelay = 0.3f;

	[SerializeField]
	private GameObject anchorsParentObject = null;
	[SerializeField]
	private Camera unitCamera = null;

	private QuestPuzzleCtrl puzzleController = null;
	/// <summary>
	/// The default panel for each unit slot: characterUnits[i] goes to entry i. With four entries,
	/// the default placement methods handle at most four units.
	/// </summary>
	private readonly List<QuestPanelIndex> unitDefaultPos = new List<QuestPanelIndex>() { new QuestPanelIndex(1, 4), new QuestPanelIndex(0, 1), new QuestPanelIndex(4, 4), new QuestPanelIndex(4, 1) };
	/// <summary>
	/// Filled by CreateAnchor and indexed [x, y] the same way as QuestPanelIndex.
	/// </summary>
	private GameObject[,] anchors = new GameObject[QuestPanelCtrl.PanelMaxLengthX, QuestPanelCtrl.PanelMaxLengthY];
	private List<QuestCharacterUnit> characterUnits = new List<QuestCharacterUnit>();
	private QuestCharacterUnit lastUnit = null;
	/// <summary>
	/// Link effects in creation order; index 0 is the oldest and is removed first once the chain
	/// passes ChainEffectChangeBorder.
	/// </summary>
	private List<GameObject> chainEffects = new List<GameObject>();
	private List<int> talkCharacterIds = new List<int>();
	/// <summary>
	/// Enemy locked by SetTargetEnemy. GetTargetAndDamage prefers it for as long as it can still be
	/// attacked.
	/// </summary>
	private QuestEnemyUnit targetEnemy = null;
	private QuestDamageManager.QuestBattleInfo battleInfo = null;
	/// <summary>
	/// Character ids gathered by Death until Update plays them as death voices and clears the list.
	/// </summary>
	private List<int> deadUnits = new List<int>();
	/// <summary>
	/// Kept across the delayed attack sequence; FinishAttackAll calls it once and then nulls it.
	/// </summary>
	private System.Action attackAllHandler = null;

	/// <summary>
	/// Order matters here: InitCharacters places units on the anchors, CalculateHp must run before
	/// BattleInfo is read, and HpRemain depends on battleInfo.
	/// </summary>
	public void Initialize(List<QuestCharacterUnit> units, QuestPuzzleCtrl puzzleController)
	{
		this.puzzleController = puzzleController;
		this.characterUnits = units;
		InitCharacters(units);
		this.InitOperationTurn();
		QuestDamageManager.Instance.CalculateHp(characterUnits);
		battleInfo = QuestDamageManager.Instance.BattleInfo;
		puzzleController.UICtrl.InitDangerView();
	}

	/// <summary>
	/// Gives turn 1 to the unit at characterIndex and counts upward, wrapping around the list. With
	/// four units and characterIndex 2, units 2, 3, 0 and 1 get turns 1, 2, 3 and 4.
	/// </summary>
	public void InitOperationTurn(int characterIndex = 0)
	{
		int turn = 1;

		for (int i = characterIndex; i < characterUnits.Count; i++)
		{
			characterUnits[i].Data.Turn = turn;
			++turn;
		}

		for (int i = 0; i < characterIndex; i++)
		{
			characterUnits[i].Data.Turn = turn;
			++turn;
		}
	}

	/// <summary>
	/// Resets every unit's chain counter to 1, the value Chain builds on.
	/// </summary>
	public void InitializeGetPanelInfo()
	{
		foreach (var unit in characterUnits)
		{
			unit.ChainCounter = 1;
		}
	}

	/// <summary>
	/// Takes the first three units, so at least three are required. The list is never cleared, so
	/// each call appends three more ids.
	/// </summary>
	public void InitTalkCharacterId()
	{
		for (int i = 0; i < 3; i++)
		{
			talkCharacterIds.Add(characterUnits[i].Data.CharacterId);
		}
	}

	/// <summary>
	/// Projects each panel position along the ray from the unit camera onto the horizontal plane at
	/// the anchor parent's height. The scale is rate = (camera y − parent y) / (camera y − panel
	/// y). For example, with the camera at y 10, a panel at y 0 and the parent at y 5, rate is 0.5
	/// and the anchor lands halfway between the camera and the panel in x and z.
	/// </summary>
	public void CreateAnchor(Vector3[,] panelPositions)
	{
		for (int x = 0; x < QuestPanelCtrl.PanelMaxLengthX; x++)
		{
			for (int y = 0; y < QuestPanelCtrl.PanelMaxLengthY; y++)
			{
				Vector3 panelPos = panelPositions[x, y];
				Vector3 cameraPos = unitCamera.transform.position;
				Vector3 diff = panelPos - cameraPos;
				float cameraHeightLength = cameraPos.y - panelPos.y;
				float basicHeightLength = cameraPos.y - anchorsParentObject.transform.position.y;
				float rate = basicHeightLength / cameraHeightLength;
				GameObject anchor = new GameObject("UnitAnchor(" + x + ", " + y + ")");
				Jalvezo.Utils.Unity.AddChild(anchorsParentObject, anchor);
				anchor.transform.position = new Vector3(
					cameraPos.x + (panelPos.x - cameraPos.x) * rate,
					anchorsParentObject.transform.position.y,
					cameraPos.z + (panelPos.z - cameraPos.z) * rate
				);
				anchors[x, y] = anchor;
			}
		}
	}

	/// <summary>
	/// Snaps every unit to its default panel in zero time while the flash covers the jump, and
	/// resets its rotation and tracking.
	/// </summary>
	public void MoveToDefaultPositionWithFlash(Camera camera)
	{
		QuestEffectManager.Instance.FlashEffect(camera);

		for (int i = 0; i < characterUnits.Count; i++)
		{
			QuestCharacterUnit unit = characterUnits[i];
			unit.SetMoveToPositionByTime(GetAnchorPosition(unitDefaultPos[i]), 0f);
			unit.RotateToDefault();
			unit.InitTraking();
			if (MoveToPanelHandler != null)
			{
				MoveToPanelHandler(unit, unitDefaultPos[i]);
			}
		}
	}

	/// <summary>
	/// Runs units back to their default panels. Each unit calls checkCounterSkill once it arrives,
	/// or at once if it is already there. handler fires on the callback that finds cnt at Count −
	/// 1, before the increment, so with four units it fires on the fourth arrival. If no unit has
	/// to move, it fires inside this loop.
	/// </summary>
	public void MoveToDefaultPosition(int wave, float scala, bool afterRunAnimatorState, System.Action handler)
	{
		int cnt = 0;
		System.Action<QuestCharacterUnit> checkCounterSkill = (unit) =>
		{
			unit.Run(afterRunAnimatorState);
			if (characterUnits.Count - 1 <= cnt && handler != null)
			{
				handler();
			}

			unit.RotateToDefault();
			cnt++;
		};

		for (int i = 0; i < characterUnits.Count; i++)
		{
			QuestCharacterUnit unit = characterUnits[i];
			QuestPanelIndex defaultPanelIndex = unitDefaultPos[i];
			Vector3 nextPosition = GetAnchorPosition(defaultPanelIndex);
			// Compares the anchor world position with the unit's local position, truncated to
			// hundredths in x and z. For example, 1.234 and 1.238 both become 123 and count as no
			// move.
			bool isMove = Mathf.Floor(nextPosition.x * 100) != Mathf.Floor(unit.transform.localPosition.x * 100) ||
										Mathf.Floor(nextPosition.z * 100) != Mathf.Floor(unit.transform.localPosition.z * 100);

			if (MoveToPanelHandler != null)
			{
				MoveToPanelHandler(unit, unitDefaultPos[i]);
			}
			if (isMove)
			{
				unit.SetMoveToPositionByScala(GetAnchorPosition(defaultPanelIndex), scala, checkCounterSkill);
			}
			else
			{
				checkCounterSkill(unit);
			}
		}
	}

	/// <summary>
	/// Moves the unit with the drag-input movement, which ends after endTime. It then notifies the
	/// per-unit handler and the parameterless multiplayer handler.
	/// </summary>
	public void MoveToPanelIndexByInput(QuestCharacterUnit unit, QuestPanelIndex index, float endTime)
	{
		unit.MovingByInput(GetAnchorPosition(index), endTime);

		if (MoveToPanelHandler != null)
		{
			MoveToPanelHandler(unit, index);
		}

		if (MoveToPanelHandlerForMulti != null)
		{
			MoveToPanelHandlerForMulti();
		}
	}

	/// <summary>
	/// Same notifications as MoveToPanelIndexByInput, but the unit moves by tracking toward the
	/// anchor.
	/// </summary>
	public void MoveToPanelIndex(QuestCharacterUnit unit, QuestPanelIndex index)
	{
		unit.MoveToTracking(GetAnchorPosition(index));

		if (MoveToPanelHandler != null)
		{
			MoveToPanelHandler(unit, index);
		}

		if (MoveToPanelHandlerForMulti != null)
		{
			MoveToPanelHandlerForMulti();
		}
	}

	public void RotateToDefaultAll()
	{
		foreach (var unit in characterUnits)
		{
			unit.RotateToDefault();
		}
	}

	/// <summary>
	/// Returns the first unit whose Turn is 1 or less, or null if there is none.
	/// </summary>
	public QuestCharacterUnit GetCurrentTurnCharacter()
	{
		foreach (var unit in characterUnits)
		{
			if (unit.Data.Turn <= 1)
			{
				return unit;
			}
		}

		return null;
	}

	/// <summary>
	/// Same search as GetCurrentTurnCharacter, but it returns 0 when nothing matches, which looks
	/// the same as a match at index 0.
	/// </summary>
	public int GetCurrentTurnCharacterIndex()
	{
		for (int i = 0; i < characterUnits.Count; i++)
		{
			if (1 >= characterUnits[i].Data.Turn)
			{
				return i;
			}
		}

		return 0;
	}

	public void RotateToCameraAll()
	{
		foreach (var unit in characterUnits)
		{
			unit.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
		}
	}

	/// <summary>
	/// Hands the operation from src to dst, and dst's chain counter becomes src's plus one. Both
	/// units are then marked ready to attack, and both lose IsValidChain so they cannot be chained
	/// again until AttackAll or a chain revival resets it. The link effect depends on
	/// dst.ChainCounter: up to 5 it adds one effect; from 6 to 9 it destroys chainEffects[0] and
	/// adds a two-chain effect; above 9 it adds none.
	/// </summary>
	public void Chain(QuestCharacterUnit src, QuestCharacterUnit dst, int panelCount)
	{
		dst.ChainCounter = src.ChainCounter + 1;
		dst.Chain();
		dst.IsValidChain = false;
		dst.IsReadyToAttack = true;
		dst.IsOperation = true;

		src.RotateToDefault();
		src.Panel.DismissOnUnitTypeEffect();
		src.IsReadyToAttack = true;
		src.IsOperation = false;
		src.IsValidChain = false;

		QuestEffectManager.Instance.CharacterChainEffectByAttackRate(dst, QuestChainManager.GetEffectRate(panelCount));
		PlayChainEffectSound(panelCount);
		if (dst.ChainCounter <= ChainEffectMax)
		{
			GameObject chainEffectManager = null;
			if (dst.ChainCounter <= ChainEffectChangeBorder)
			{
				chainEffectManager = QuestEffectManager.Instance.CharacterChainEffect(this.gameObject);
			}
			else
			{
				GameObject oldChainEffectManager = chainEffects[0];
				chainEffects.Remove(oldChainEffectManager);
				QuestEffectManager.Instance.Destroy(oldChainEffectManager);

				chainEffectManager = QuestEffectManager.Instance.CharacterTwoChainEffect(this.gameObject);
			}

			QuestChainEffect chainEffect = chainEffectManager.GetComponent<QuestChainEffect>();
			chainEffect.SetTarget(src.gameObject, dst.gameObject);
			chainEffects.Add(chainEffectManager);
		}

		// Once the chain covers the non-stunned units, a unit already in the chain may become
		// chainable again.
		QuestCharacterUnit revivalChainCharacter = GetChainRevivalCharacter(dst);
		if (revivalChainCharacter != null)
		{
			revivalChainCharacter.IsValidChain = true;
			QuestEffectManager.Instance.CharacterRevivalChainEffect(revivalChainCharacter);
		}
	}

	public void RunAnimationAll(bool isRun)
	{
		foreach (var unit in characterUnits)
		{
			unit.Run(isRun);
		}
	}

	/// <summary>
	/// Buffs are computed from the unit that started the chain. When the attack offset is positive,
	/// only units ready to attack show the attack-up effect; healing afterward goes only to the
	/// start unit.
	/// </summary>
	public void InvokeChainAutoSkills()
	{
		QuestCharacterUnit firstUnit = QuestChainManager.Instance.StartCharacter;
		firstUnit.Data.CalculateChainToBuffs();
		if (0 < QuestDamageManager.Instance.ChainAutoSkillAttackOffset)
		{
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayAtkUp);
			var prefabPath = Jalvezo.Common.EffectFileSystem.GetPrefabPath(Jalvezo.Common.ResourceFormat.Bundle, ActionOptionCharacterAttackUp.AttackUpEffect);
			foreach (var unit in CharacterUnits)
			{
				if (unit.IsReadyToAttack)
				{
					QuestEffectManager.Instance.Play(
						prefabPath, unit.Nodes.Bottom,
						Vector3.zero, null, 0, true, true, true
					);
				}
			}
		}
		//leaderパスによる回復
		int heal = firstUnit.Data.CalculateChainToHeal();
		if (0 < heal)
		{
			firstUnit.Heal(heal);
			QuestEffectManager.Instance.CharacterHealEffect(firstUnit);
		}
	}

	/// <summary>
	/// Clears all link effects. Every unit is then reset to not ready and chainable, whether it
	/// attacks or not. The ready units attack in list order, staggered by AttackDisplaceTime, and
	/// only the last one is flagged to finish the sequence. With no attackers, the finish runs at
	/// once.
	/// </summary>
	public void AttackAll(System.Action handler)
	{
		DestroyAllChainEffects();

		// Stored in a field, so calling AttackAll again before the finish replaces the earlier
		// handler.
		attackAllHandler = handler;
		List<QuestCharacterUnit> attackUnits = new List<QuestCharacterUnit>();
		foreach (var unit in this.characterUnits)
		{
			if (unit.IsReadyToAttack)
			{
				attackUnits.Add(unit);
			}
			unit.IsReadyToAttack = false;
			unit.IsValidChain = true;
		}

		if (attackUnits.Count > 0)
		{
			float delay = 0.0f;
			for (var i = 0; i < attackUnits.Count; i++)
			{
				InvokeAttack(attackUnits[i], delay, i + 1 == attackUnits.Count);
				delay += AttackDisplaceTime;
			}
		}
		else
		{
			FinishAttackAll();
		}
	}

	/// <summary>
	/// End-of-action order: status turn counts tick down first, then the automatic abnormal-status
	/// heal is rolled, then HP regeneration applies.
	/// </summary>
	public void CharacterActionEnd()
	{
		DecrementStatusTurnOnActionEnd();
		DecisionAndInvokeAutoHealAbnormal();
		InvokeHpRegeneration();
	}

	public void RotateTurn()
	{
		DecrementTurn();
	}

	public void DecrementStatusTurnOnActionEnd()
	{
		foreach (var unit in characterUnits)
		{
			unit.Data.DecrementTurnOnActionEnd();
		}
	}

	public void DecrementStatusTurnOnTurnEnd()
	{
		foreach (var unit in characterUnits)
		{
			unit.Data.DecrementTurnOnTurnEnd();
		}
	}

	/// <summary>
	/// Lowers every unit's Turn by one and wraps any that fall to 0 or below to the largest Turn
	/// found before the decrement. For example, turns 1, 2, 3, 4 become 4, 1, 2, 3. If the new
	/// current unit is stunned, the method recurses, so stunned units are skipped.
	/// </summary>
	private void DecrementTurn()
	{
		int maxTurn = 0;
		foreach (var unit in characterUnits)
		{
			if (maxTurn < unit.Data.Turn)
			{
				maxTurn = unit.Data.Turn;
			}
		}

		foreach (var unit in characterUnits)
		{
			unit.Data.Turn--;
			if (unit.Data.Turn <= 0)
			{
				unit.Data.Turn = maxTurn;
			}
		}

		if (this.GetCurrentTurnCharacter().Data.IsStun)
		{
			DecrementTurn();
		}
	}

	public void ShowDamage(QuestCharacterUnit target, int damage)
	{
		puzzleController.UICtrl.Damage(damage, target.gameObject, QuestDamageType.Neutral, 50f);
	}

	/// <summary>
	/// The first call records the unit, raises both death flags and saves the QUEST_DEAD
	/// preference. Later calls add their ids only while IsDeadNow is still set, that is, before
	/// Update has run the sequence. After that, calls are ignored until Revival clears IsDead.
	/// </summary>
	public void Death(QuestCharacterUnit target)
	{
		if (IsDead)
		{
			if (IsDeadNow)
			{
				deadUnits.Add(target.Data.CharacterId);
			}
			return;
		}
		deadUnits.Add(target.Data.CharacterId);
		IsDeadNow = true;
		IsDead = true;
		PlayerPrefsUtil.SetInt(PrefKey.QUEST_DEAD, 1);
	}

	/// <summary>
	/// Single-target attack skills black out every enemy except target[0], so target must hold at
	/// least one entry. For every skill type, all other party units are then hidden.
	/// </summary>
	public void ReadyToInvokeSkill(QuestCharacterUnit unit, List<QuestEnemyUnit> target)
	{
		Peldaria.ActionSkillMaster skillMaster = unit.Data.ActionSkill;
		switch (skillMaster.skill_type)
		{
			case Peldaria.ActionSkillType.attack:
			case Peldaria.ActionSkillType.attack_fixed:
			case Peldaria.ActionSkillType.attack_throgh_protections:
				if (skillMaster.skill_target == Peldaria.Targetting.one)
				{
					foreach (var e in puzzleController.EnemyCtrl.Enemies)
					{
						if (target[0] == e)
						{
							continue;
						}
						e.IsBlackout = true;
					}
				}
				break;
		}
		InvisibleUnits(unit);
	}

	/// <summary>
	/// Poison ticks after QuestConstantManager.DelayTimeOfInvokePoison, and then the handler runs.
	/// </summary>
	public void InvokeAllAbnormal(System.Action handler)
	{
		InvokeAllPoisonWhitDelay(QuestConstantManager.DelayTimeOfInvokePoison, handler);
	}

	public void RefreshStun()
	{
		foreach (var unit in characterUnits)
		{
			unit.Data.RefreshStun();
		}
	}

	public void RefreshStatus()
	{
		foreach (var unit in characterUnits)
		{
			unit.Data.RefreshAbnormalStatus();
		}
	}

	/// <summary>
	/// Heal = job HP × HealPanelRate × panel count, truncated. For example, 1000 HP at a rate of
	/// 0.05 with 3 panels heals 150.
	/// </summary>
	public void HealLifeByHealPanel(QuestCharacterUnit unit, int panelCnt)
	{
		QuestEffectManager.Instance.CharacterHealEffect(unit);
		float healValue = unit.Data.Job.Hp * QuestConstantManager.Instance.HealPanelRate * panelCnt;
		unit.Heal((int)healValue);
		SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayHeal);
	}

	public void InvokePoisonPanel(QuestCharacterUnit unit)
	{
		if (!unit.Data.IsProtectionAbnormal(QuestProbabiliityType.Poison))
		{
			unit.Data.SetAbnormalStatus(QuestProbabiliityType.Poison);
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayPoison);
		}
	}

	/// <summary>
	/// A unit with the burn-panel attack-up trait gains a stack instead of damage, and protection
	/// is not checked on that path. Otherwise an unprotected unit loses MaxHp × BurnDamageRate,
	/// truncated.
	/// </summary>
	public void InvokeBurnPanel(QuestCharacterUnit unit)
	{
		if (unit.Data.IsAttackUpByBurnPanel)
		{
			unit.Data.InvokeBurnPanelCount++;
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayAtkUp);
			var prefabPath = Jalvezo.Common.EffectFileSystem.GetPrefabPath(Jalvezo.Common.ResourceFormat.Bundle, ActionOptionCharacterAttackUp.AttackUpEffect);
			QuestEffectManager.Instance.Play(
				prefabPath, unit.Nodes.Bottom,
				Vector3.zero, null, 0, true, true, true
			);
		}
		else if (!unit.Data.IsProtectionAbnormal(QuestProbabiliityType.Burn))
		{
			QuestEffectManager.Instance.CharacterBurnEffect(unit);
			int burnDamageValue = (int)((unit.MaxHp) * QuestConstantManager.Instance.BurnDamageRate);
			unit.Damage(burnDamageValue);
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayBurn);
		}
	}

	/// <summary>
	/// Damage is MaxHp × DarkDamageRate, truncated, and is skipped when the unit is protected from
	/// Dark.
	/// </summary>
	public void InvokeDarkPanel(QuestCharacterUnit unit)
	{
		if (!unit.Data.IsProtectionAbnormal(QuestProbabiliityType.Dark))
		{
			QuestEffectManager.Instance.CharacterDarkEffect(unit);
			int damageValue = (int)((unit.MaxHp) * QuestConstantManager.Instance.DarkDamageRate);
			unit.Damage(damageValue);
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayDark);
		}
	}

	/// <summary>
	/// Returns the pause length as FreezePauseTime minus the unit's resistance time, or 0 when the
	/// unit is protected. The effect and sound play only when the result is positive; a larger
	/// resistance yields a negative value, which is returned as is.
	/// </summary>
	public float InvokeFreezePanel(QuestCharacterUnit unit)
	{
		if (unit.Data.IsProtectionAbnormal(QuestProbabiliityType.Freeze))
		{
			return 0f;
		}
		float spentTime = QuestConstantManager.Instance.FreezePauseTime - unit.Data.FreezeRegistTime;

		if (0 < spentTime)
		{
			QuestEffectManager.Instance.CharacterFreezeEffect(unit);
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayFreeze);
		}
		return spentTime;
	}

	/// <summary>
	/// Restores every unit and the shared battle HP, and makes all units chainable and not ready.
	/// IsDeadNow is left unchanged.
	/// </summary>
	public void Revival()
	{
		foreach (var unit in characterUnits)
		{
			unit.Revival();
			unit.Data.RefreshAbnormalStatus();
			unit.IsValidChain = true;
			unit.IsReadyToAttack = false;
		}
		QuestDamageManager.Instance.BattleInfo.Revival();
		IsDead = false;
	}

	/// <summary>
	/// Uses the locked target if it can still be attacked. Otherwise it prefers an enemy this hit
	/// can kill: once one is found, enemies that would survive are skipped. Among killable enemies,
	/// a new pick needs a Turn no greater than the current pick's and less overkill, so the result
	/// depends on list order. For example, A (overkill 20, turn 2) then B (overkill 10, turn 3)
	/// keeps A. If nothing can be killed, the enemy taking the most damage wins.
	/// </summary>
	public QuestEnemyUnit GetTargetAndDamage(QuestCharacterUnit unit, int attack, out int damage)
	{
		if (null != targetEnemy && targetEnemy.IsValidAttack)
		{
			damage = QuestDamageManager.Instance.DamageCharacterToEnemy(unit, targetEnemy, attack);
			return targetEnemy;
		}

		QuestEnemyUnit bestEnemy = null;
		damage = 0;
		int targetHpDiff = int.MaxValue;
		int minTurn = 99;
		bool isDead = false;
		foreach (var e in puzzleController.EnemyCtrl.Enemies)
		{
			if (!e.IsValidAttack)
			{
				continue;
			}
			int tempDamage = QuestDamageManager.Instance.DamageCharacterToEnemy(unit, e, attack);
			int hpDiff = tempDamage - e.TemporaryHp;

			if (0 <= hpDiff)
			{
				// Earlier picks that could not kill left targetHpDiff negative, so it is reset
				// before the first killable enemy is compared.
				if (!isDead)
				{
					targetHpDiff = int.MaxValue;
				}
				isDead = true;
				// ターゲットが倒せる選択肢を見つけた場合
				if (minTurn >= e.Data.Turn && hpDiff < targetHpDiff)
				{
					minTurn = e.Data.Turn;
					damage = tempDamage;
					targetHpDiff = hpDiff;
					bestEnemy = e;
				}
			}
			else
			{
				//死んでいる可能性のあるターゲットがあるならばスキップ
				if (isDead)
				{
					continue;
				}

				//ターゲットが倒せない場合
				if (tempDamage > damage)
				{
					damage = tempDamage;
					targetHpDiff = hpDiff;
					bestEnemy = e;
				}
			}
		}

		// Reached when no enemy can be attacked, or when every attackable enemy would take 0
		// damage; the enemy controller's LastArriveEnemy is used instead.
		if (bestEnemy == null)
		{
			bestEnemy = puzzleController.EnemyCtrl.LastArriveEnemy;
			damage = QuestDamageManager.Instance.DamageCharacterToEnemy(unit, bestEnemy, attack);
		}
		return bestEnemy;
	}

	/// <summary>
	/// Single-target damage skills get one enemy chosen the same way as normal attacks. Other
	/// damage skills get every attackable enemy, and all remaining skill types get an empty list.
	/// </summary>
	public List<QuestEnemyUnit> GetActionSkillTarget(QuestCharacterUnit unit)
	{
		switch (unit.Data.ActionSkill.skill_type)
		{
			case Peldaria.ActionSkillType.attack:
			case Peldaria.ActionSkillType.attack_fixed:
			case Peldaria.ActionSkillType.attack_throgh_protections:
			case Peldaria.ActionSkillType.percent_damage:
				if (unit.Data.ActionSkill.skill_target == Peldaria.Targetting.one)
				{
					int damage;
					var enemy = GetTargetAndDamage(unit, QuestDamageManager.Instance.CalculateActionSkillValue(unit), out damage);

					return new List<QuestEnemyUnit>() { enemy };
				}
				List<QuestEnemyUnit> validEnemies = new List<QuestEnemyUnit>();
				foreach (var e in puzzleController.EnemyCtrl.Enemies)
				{
					if (e.IsValidAttack)
					{
						validEnemies.Add(e);
					}
				}
				return validEnemies;
			default:
				return new List<QuestEnemyUnit>();
		}
	}

	/// <summary>
	/// Each entry indexes CharacterUnits directly, and results keep the order of the indices.
	/// </summary>
	public List<QuestCharacterUnit> GetCharacter(int[] indeies)
	{
		List<QuestCharacterUnit> target = new List<QuestCharacterUnit>();
		for (int i = 0; i < indeies.Length; i++)
		{
			target.Add(this.CharacterUnits[indeies[i]]);
		}

		return target;
	}

	/// <summary>
	/// Uses the first unit whose Turn is exactly 1; if none has it, character id 0 is passed.
	/// </summary>
	public void PlayBeginBattleVoice()
	{
		int characterId = 0;
		foreach (var unit in characterUnits)
		{
			if (unit.Data.Turn == 1)
			{
				characterId = unit.Data.CharacterId;
				break;
			}
		}

		CharacterVoiceManager.Instance.Play(CharacterVoiceManager.Events.BeginBattle, characterId);
	}

	public void PlayEndBattleVoice()
	{
		CharacterVoiceManager.Instance.PlayRandom(CharacterVoiceManager.Events.EndBattle, talkCharacterIds);
	}

	public void PlayDeathVoice(List<int> ids)
	{
		CharacterVoiceManager.Instance.PlayRandom(CharacterVoiceManager.Events.Death, ids);
	}

	/// <summary>
	/// Toggles the lock: choosing the locked enemy again unlocks it, and any other enemy replaces
	/// it. Nothing happens while the puzzle controller disallows targeting.
	/// </summary>
	public void SetTargetEnemy(QuestEnemyUnit target)
	{
		if (!puzzleController.CanTargetEnemy)
		{
			return;
		}

		if (targetEnemy != null && targetEnemy.Equals(target))
		{
			targetEnemy = null;
			puzzleController.UICtrl.TargetUnlock(target);
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlayNo);
		}
		else
		{
			targetEnemy = target;
			puzzleController.UICtrl.TargetLockOn(target);
			puzzleController.UICtrl.EnemyStatusInfo(target);
			SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlayYes);
		}
	}

	public void ShowAutoSkillDescription(Peldaria.PassiveCharacterEffect effect)
	{
		puzzleController.UICtrl.AutoSkillDescriptionEffect(effect);
	}

	/// <summary>
	/// Only in the tutorial, it grants panels equal to the action skill's trigger count so the
	/// skill becomes ready.
	/// </summary>
	public void ForceSkillMax(QuestCharacterUnit unit)
	{
		if (QuestTutorialManager.Instance.IsTutorial)
		{
			puzzleController.UICtrl.GetPanel(unit.Data.Job.character_parameter.ActionSkill.trigger_count, unit.gameObject);
		}
	}

	/// <summary>
	/// After DelayCounterSkill, it links each counter unit's FinishHandler to the next unit's
	/// Invoke, and the last one to finishHandler. Starting the first unit then runs the counters
	/// one after another. With no counter units, finishHandler runs at once.
	/// </summary>
	public void InvokeCounterSkill(System.Action finishHandler)
	{
		List<QuestCharacterUnit> counterUnits = new List<QuestCharacterUnit>();
		foreach (var unit in characterUnits)
		{
			if (0 < unit.Data.CounterSkillManager.SkillCount)
			{
				counterUnits.Add(unit);
			}
		}

		if (counterUnits.Count <= 0)
		{
			if (finishHandler != null)
			{
				finishHandler();
			}
			return;
		}

		TimeManager.Instance.Add(QuestConstantManager.DelayCounterSkill, () =>
		{
			for (int i = 0; i < counterUnits.Count; i++)
			{
				QuestCharacterUnit unit = counterUnits[i];
				if (i < counterUnits.Count - 1)
				{
					/*
					* カウンタースキルの終了時に、次に発動するカウンタースキルを実行
					*/
					QuestCharacterUnit nextUnit = counterUnits[i + 1];
					unit.Data.CounterSkillManager.FinishHandler = nextUnit.Data.CounterSkillManager.Invoke;
				}
				else
				{
					unit.Data.CounterSkillManager.FinishHandler = finishHandler;
				}
			}

			counterUnits[0].Data.CounterSkillManager.Invoke();
		});
	}

	/// <summary>
	/// Returns Vector3.zero for a panel whose anchor has not been created.
	/// </summary>
	public Vector3 GetAnchorPosition(QuestPanelIndex index)
	{
		if (anchors[index.x, index.y] == null)
		{
			return Vector3.zero;
		}
		return anchors[index.x, index.y].transform.position;
	}

	/// <summary>
	/// Stops running and snaps each unit onto the anchor of the panel it currently occupies.
	/// </summary>
	public void CleanupPosition()
	{
		foreach (QuestCharacterUnit unit in characterUnits)
		{
			unit.Run(false);
			unit.transform.position = GetAnchorPosition(unit.Panel.Index);
		}
	}

	/// <summary>
	/// Places unit i on UnitDefaultPos[i] and gives its thumbnail the passive first-skill-count
	/// boost; UnitDefaultPos has four entries, so at most four units fit.
	/// </summary>
	private void InitCharacters(List<QuestCharacterUnit> units)
	{
		int cnt = 0;
		foreach (var unit in units)
		{
			Vector3 unitPos = GetAnchorPosition(UnitDefaultPos[cnt]);
			unit.Init(this, this.transform, unitPos, this.gameObject.layer);
			var skillFirstCountBoost = unit.Data.PassiveEffectManager.CalculateValue(QuestValueAddEffectType.SkillFirstCountBoost);
			QuestThumbnailController thumbnailView = puzzleController.UICtrl.FindThumbnailByCharacterUnit(unit);
			thumbnailView.SetSkillCount(skillFirstCountBoost);
			cnt++;
		}

		QuestStagePanelTypeManager.Instance.InitCharacterValidPanelType(units);
	}

	private void InvisibleUnits(QuestCharacterUnit exclusion)
	{
		foreach (var unit in characterUnits)
		{
			if (!unit.Equals(exclusion))
			{
				unit.IsInvisible = true;
			}
		}
	}

	private void VisibleAllUnits()
	{
		foreach (var unit in characterUnits)
		{
			unit.IsInvisible = false;
		}
	}

	/// <summary>
	/// Destroys each effect through its EffectLifeController and then empties the list, so later
	/// chains start from index 0.
	/// </summary>
	private void DestroyAllChainEffects()
	{
		foreach (var manager in chainEffects)
		{
			var effect = manager.GetComponent<EffectLifeController>();
			effect.Destroy();
			effect = null;
		}

		chainEffects.Clear();
	}

	/// <summary>
	/// Damage is chosen and booked on the enemy's TemporaryHp at once, so the next attacker's
	/// target choice already sees the lower value, while the attack itself starts only after delay.
	/// In the tutorial, a queued forced damage replaces the computed value.
	/// </summary>
	private void InvokeAttack(QuestCharacterUnit unit, float delay, bool isLast)
	{
		int damage;
		var targetEnemy = GetTargetAndDamage(unit, QuestDamageManager.Instance.CalculateUnitAttack(unit), out damage);
		if (QuestTutorialManager.Instance.IsTutorial && QuestTutorialDataManager.Instance.IsExistForceEnemyDamageQueue)
		{
			damage = QuestTutorialDataManager.Instance.DequeueDamageToEnemy();
		}

		if (targetEnemy == null)
		{
			return;
		}
		targetEnemy.TemporaryDamage(damage);
		QuestScoreManager.Instance.CharacterAttackDamage(damage);
		System.Action attackFinishEvent = null;
		if (isLast)
		{
			attackFinishEvent = FinishAttackAll;
		}
		TimeManager.Instance.Add(delay, () => unit.StartAttack(targetEnemy, damage, attackFinishEvent, isLast));
	}

	/// <summary>
	/// Clears each enemy's short-range hit count, then after DelayTimeOfCharacterTurnFinish calls
	/// and drops the stored handler.
	/// </summary>
	private void FinishAttackAll()
	{
		foreach (var e in puzzleController.EnemyCtrl.Enemies)
		{
			e.NumOfHitShortRangeAttack = 0;
		}
		TimeManager.Instance.Add(QuestConstantManager.DelayTimeOfCharacterTurnFinish, () =>
		{
			if (attackAllHandler != null)
			{
				attackAllHandler();
			}
			attackAllHandler = null;
		});
	}

	/// <summary>
	/// Heals MaxHp × the regeneration value, truncated, for each unit whose regeneration still has
	/// turns left.
	/// </summary>
	private void InvokeHpRegeneration()
	{
		foreach (var unit in characterUnits)
		{
			if (0 < unit.Data.HpRegenerationStatus.turn)
			{
				int healValue = (int)(unit.MaxHp * unit.Data.HpRegenerationStatus.value);
				unit.Heal(healValue);
				QuestEffectManager.Instance.CharacterHealEffect(unit);
				SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Quest.Status.PlayHeal);
			}
		}
	}

	/// <summary>
	/// Skips the roll when no unit is abnormal. Otherwise every unit rolls; only abnormal units are
	/// cured, but any successful roll shows the description.
	/// </summary>
	private void DecisionAndInvokeAutoHealAbnormal()
	{
		bool exists = false;
		foreach (var unit in characterUnits)
		{
			if (unit.Data.IsAbnormal)
			{
				exists = true;
			}
		}

		if (!exists)
		{
			return;
		}

		bool invoked = false;
		foreach (var unit in characterUnits)
		{
			bool invokeCheck = unit.Data.DecisionInvoke(QuestProbabiliityType.HealAbnormal);
			invoked |= invokeCheck;
			if (invokeCheck && unit.Data.IsAbnormal)
			{
				QuestEffectManager.Instance.CharacterHealEffect(unit);
				unit.Data.RefreshAbnormalStatus();
			}
		}

		if (invoked)
		{
			ShowAutoSkillDescription(Peldaria.PassiveCharacterEffect.heal_status_effection);
		}
	}

	/// <summary>
	/// After death it skips poison and calls the handler at once. Otherwise, after the delay, every
	/// poisoned unit takes its tick, and then the handler runs.
	/// </summary>
	private void InvokeAllPoisonWhitDelay(float delay, System.Action handler)
	{
		if (IsDead)
		{
			if (handler != null)
			{
				handler();
			}
			return;
		}

		TimeManager.Instance.Add(delay, () =>
		{
			QuestCharacterUnit unit;
			foreach (var u in characterUnits)
			{
				unit = u;
				if (0 < unit.Data.PoisonStatus.turn)
				{
					unit.InvokePoison((u2, damage) =>
					{
						QuestEffectManager.Instance.CharacterPoisonEffect(unit);
						unit.Damage(damage);
					});
				}
			}

			if (handler != null)
			{
				handler();
			}
		});
	}

	/// <summary>
	/// Weak maps to chain sound 1, Normal to 2, and Strong or VeryStrong to 3; any other rate posts
	/// an empty event name.
	/// </summary>
	private void PlayChainEffectSound(int panelCount)
	{
		string seName = string.Empty;
		switch (QuestChainManager.GetEffectRate(panelCount))
		{
			case QuestChainManager.EffectRate.Weak:
				seName = Jalvezo.Common.SoundEvents.Se.Quest.Player.PlayChain1;
				break;
			case QuestChainManager.EffectRate.Normal:
				seName = Jalvezo.Common.SoundEvents.Se.Quest.Player.PlayChain2;
				break;
			case QuestChainManager.EffectRate.Strong:
			case QuestChainManager.EffectRate.VeryStrong:
				seName = Jalvezo.Common.SoundEvents.Se.Quest.Player.PlayChain3;
				break;
		}
		SoundManager.Instance.PostEvent(seName);
	}

	/// <summary>
	/// Once the chain counter reaches the number of non-stunned units, this scans gaps i from Count
	/// − 1 down and returns the first non-stunned unit whose counter equals current minus i. For
	/// example, with four units, none stunned, and a current counter of 4, it looks for counter 1,
	/// the start unit.
	/// </summary>
	private QuestCharacterUnit GetChainRevivalCharacter(QuestCharacterUnit current)
	{
		int stunCount = 0;
		foreach (var unit in characterUnits)
		{
			if (unit.UnitData.IsStun)
			{
				stunCount++;
			}
		}

		if (characterUnits.Count - stunCount <= current.ChainCounter)
		{
			for (int i = characterUnits.Count - 1; 0 <= i; i--)
			{
				foreach (var unit in characterUnits)
				{
					if (current.ChainCounter - i == unit.ChainCounter && !unit.UnitData.IsStun)
					{
						return unit;
					}
				}
			}
		}

		return null;
	}

	private void Start()
	{

	}

	/// <summary>
	/// Runs the death sequence once after Death: it records the cause, clears statuses, kills every
	/// unit, notifies listeners and drops link effects. It then plays the collected death voices
	/// after DeathVoiceDelay and clears deadUnits.
	/// </summary>
	private void Update()
	{
		if (IsDeadNow)
		{
			DeadCauseManager.Instance.JudgeUnitAbnormal(characterUnits);
			foreach (var unit in characterUnits)
			{
				unit.Data.RefreshAbnormalStatus();
				unit.Death();
			}

			if (PlayerDeathHandler != null)
			{
				PlayerDeathHandler();
			}
			DestroyAllChainEffects();
			TimeManager.Instance.Add(DeathVoiceDelay, () =>
			{
				PlayDeathVoice(deadUnits);
				deadUnits.Clear();
			});
			IsDeadNow = false;
		}
	}
}
