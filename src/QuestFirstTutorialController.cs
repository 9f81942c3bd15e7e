/*
 * Runs the first quest tutorial as a fixed script on top of the puzzle controller's turn hooks.
 * Initialize disables most player actions, loads the wave-1 panel colors and registers each
 * scripted step as a state, with its action taken from QuestFirstTutorialStateActionss. Each hook
 * moves the state machine forward only when the current step and the event match the script. The
 * attack hooks queue preset damage based on the first enemy's base HP or on the party's HP, and
 * OnClear queues panel colors for the next wave.
 */
using UnityEngine;
using Jalvezo.Common;

public class QuestFirstTutorialController : QuestTutorialController
{
	/// <summary>
	/// Built in Initialize, which has to run before any hook reads CurrentState.
	/// </summary>
	private StateMachine<QuestTutorialState> stateMachine;

	private enum QuestTutorialState
	{
		Init,
		Wave1CharacterTurn1Before,
		Wave1CharacterTurnAfter,
		Wave1EnemyTurnAfter,
		Wave1CharacterTurn2Before,
		Wave1Timer,
		Wave1CharacterBeforeAttack,
		Wave1Chain1,
		Wave1Chain2,
		Wave1Chain3,
		Wave2CharacterTurnBefore,
		Wave2CharacterTurnAfter,
		Wave2Rotation1,
		Wave2Rotation2,
		Wave2Rotation3,
		Wave2Rotation4,
		Wave2Rotation5,
		Wave2Rotation6,
		Wave2ActionSkill,
		Wave3CharacterTurnBefore,
		Wave3EnemyTurnAfter,
		Wave3Manaburst,
	}

	public override void Initialize (QuestPuzzleCtrl controller)
	{
		base.Initialize (controller);

		// 設定.
		puzzleController.EnabledForceAttack = false;
		puzzleController.EnabledPanelRotation = false;
		puzzleController.EnabledTimer = false;
		puzzleController.EnabledChain = false;
		puzzleController.EnabledManaburst = false;
		puzzleController.EnabledTargetEnemy = false;
		puzzleController.EnabledActionSkill = false;
		puzzleController.EnabledChainAssist = false;
		// These waits pair with the default branches of OnFinishPlayerTurn and OnFinishEnemyTurn,
		// which call ExecuteWaitProcess in every step the script does not advance from.
		puzzleController.IsEnableWaitEnemyAction = true;
		puzzleController.IsEnableWaitCharacterAction = true;
		puzzleController.PanelCtrl.EnabledAlmightyPanel = false;
		// Seeds the panel queue with color set 1 for wave 1; OnClear loads sets 2 and 3 later.
		QuestTutorialDataManager.Instance.SetPanelColorQueue (QuestTutorialPanelColors.First.GetPanelColors (1));

		// ステート登録.
		QuestFirstTutorialStateActionss state = new QuestFirstTutorialStateActionss (puzzleController, maskController);
		stateMachine = new StateMachine<QuestTutorialState> ();
		// Init has no action; OnStartPlayerTurn moves from it to the first wave-1 step.
		stateMachine.AddState (QuestTutorialState.Init);
		stateMachine.AddState (QuestTutorialState.Wave1CharacterTurn1Before, state.Wave1CharacterTurn1Before);
		stateMachine.AddState (QuestTutorialState.Wave1CharacterTurnAfter, state.Wave1CharacterTurnAfter);
		stateMachine.AddState (QuestTutorialState.Wave1EnemyTurnAfter, state.Wave1EnemyTurnAfter);
		stateMachine.AddState (QuestTutorialState.Wave1CharacterTurn2Before, state.Wave1CharacterTurn2Before);
		stateMachine.AddState (QuestTutorialState.Wave1Timer, state.Wave1Timer);
		stateMachine.AddState (QuestTutorialState.Wave1CharacterBeforeAttack, state.Wave1CharacterBeforeAttack);
		stateMachine.AddState (QuestTutorialState.Wave1Chain1, state.Wave1Chain1);
		stateMachine.AddState (QuestTutorialState.Wave1Chain2, state.Wave1Chain2);
		stateMachine.AddState (QuestTutorialState.Wave1Chain3, state.Wave1Chain3);
		stateMachine.AddState (QuestTutorialState.Wave2Rotation1, state.Wave2Rotation1);
		stateMachine.AddState (QuestTutorialState.Wave2Rotation2, state.Wave2Rotation2);
		stateMachine.AddState (QuestTutorialState.Wave2Rotation3, state.Wave2Rotation3);
		stateMachine.AddState (QuestTutorialState.Wave2Rotation4, state.Wave2Rotation4);
		stateMachine.AddState (QuestTutorialState.Wave2Rotation5, state.Wave2Rotation5);
		stateMachine.AddState (QuestTutorialState.Wave2Rotation6, state.Wave2Rotation6);
		stateMachine.AddState (QuestTutorialState.Wave2ActionSkill, state.Wave2ActionSkill);
		stateMachine.AddState (QuestTutorialState.Wave3CharacterTurnBefore, state.Wave3CharacterTurnBefore);
		stateMachine.AddState (QuestTutorialState.Wave3EnemyTurnAfter, state.Wave3EnemyTurnAfter);
		stateMachine.AddState (QuestTutorialState.Wave3Manaburst, state.Wave3Manaburst);
	}

	/// <summary>
	/// Moves forward at the start of a player turn; leaving Wave2Rotation6 also queues damage equal
	/// to the first enemy's base HP, with a count of 1.
	/// </summary>
	protected override void OnStartPlayerTurn()
	{
		switch (stateMachine.CurrentState)
		{
			case QuestTutorialState.Init:                 stateMachine.SetState (QuestTutorialState.Wave1CharacterTurn1Before); break;
			case QuestTutorialState.Wave1EnemyTurnAfter:  stateMachine.SetState (QuestTutorialState.Wave1CharacterTurn2Before); break;
			case QuestTutorialState.Wave1Chain3:          stateMachine.SetState (QuestTutorialState.Wave2Rotation1); break;
			case QuestTutorialState.Wave2Rotation6:       stateMachine.SetState (QuestTutorialState.Wave2ActionSkill);
				EnqueueDamageToEnemy (puzzleController.EnemyCtrl.Enemies[0].Data.Master.hp, 1); break;
			case QuestTutorialState.Wave2ActionSkill:     stateMachine.SetState (QuestTutorialState.Wave3CharacterTurnBefore); break;
			case QuestTutorialState.Wave3EnemyTurnAfter:  stateMachine.SetState (QuestTutorialState.Wave3Manaburst); break;
		}
	}

	/// <summary>
	/// The two scripted cases advance without calling ExecuteWaitProcess; every other step calls
	/// it.
	/// </summary>
	protected override void OnFinishPlayerTurn()
	{
		switch (stateMachine.CurrentState)
		{
			case QuestTutorialState.Wave1CharacterBeforeAttack:    stateMachine.SetState (QuestTutorialState.Wave1CharacterTurnAfter); break;
			case QuestTutorialState.Wave2CharacterTurnBefore:      stateMachine.SetState (QuestTutorialState.Wave2CharacterTurnAfter); break;
			default:                                               puzzleController.ExecuteWaitProcess (); break;
		}
	}

	/// <summary>
	/// As with the player side, the scripted cases skip ExecuteWaitProcess and every other step
	/// calls it.
	/// </summary>
	protected override void OnFinishEnemyTurn()
	{
		switch (stateMachine.CurrentState)
		{
			case QuestTutorialState.Wave1CharacterTurnAfter:   stateMachine.SetState (QuestTutorialState.Wave1EnemyTurnAfter); break;
			case QuestTutorialState.Wave3CharacterTurnBefore:  stateMachine.SetState (QuestTutorialState.Wave3EnemyTurnAfter); break;
			default:                                           puzzleController.ExecuteWaitProcess (); break;
		}
	}

	/// <summary>
	/// Only rotation steps 1, 2, 4 and 5 advance on a rotation; step 3 advances in OnMoveCharacter
	/// and step 6 at the next player turn.
	/// </summary>
	protected override void OnRotation()
	{
		switch (stateMachine.CurrentState)
		{
			case QuestTutorialState.Wave2Rotation1:  stateMachine.SetState (QuestTutorialState.Wave2Rotation2); break;
			case QuestTutorialState.Wave2Rotation2:  stateMachine.SetState (QuestTutorialState.Wave2Rotation3); break;
			case QuestTutorialState.Wave2Rotation4:  stateMachine.SetState (QuestTutorialState.Wave2Rotation5); break;
			case QuestTutorialState.Wave2Rotation5:  stateMachine.SetState (QuestTutorialState.Wave2Rotation6); break;
		}
	}

	/// <summary>
	/// Wave1CharacterTurn1Before needs a unit counter of exactly 2, Wave1CharacterTurn2Before
	/// exactly 3, and Wave2Rotation3 at least 3.
	/// </summary>
	protected override void OnMoveCharacter()
	{
		int moveNumber = QuestChainManager.Instance.CurrentUnitCounter;

		switch (stateMachine.CurrentState)
		{
			case QuestTutorialState.Wave1CharacterTurn1Before:
				if (moveNumber == 2)   { stateMachine.SetState (QuestTutorialState.Wave1Timer); }
				break;

			case QuestTutorialState.Wave1CharacterTurn2Before:
				if (moveNumber == 3)   { stateMachine.SetState (QuestTutorialState.Wave1Chain1); }
				break;

			case QuestTutorialState.Wave2Rotation3:
				if (3 <= moveNumber)   { stateMachine.SetState (QuestTutorialState.Wave2Rotation4); }
				break;
		}
	}

	/// <summary>
	/// The first chain always advances, but Wave1Chain2 advances only when ChainCounter is exactly
	/// 4.
	/// </summary>
	protected override void OnChain()
	{
		switch (stateMachine.CurrentState)
		{
			case QuestTutorialState.Wave1Chain1:  stateMachine.SetState (QuestTutorialState.Wave1Chain2); break;
			case QuestTutorialState.Wave1Chain2:  if (QuestChainManager.Instance.ChainCounter == 4) {stateMachine.SetState (QuestTutorialState.Wave1Chain3); } break;
		}
	}

	/// <summary>
	/// attackNumber counts the characters with IsReadyToAttack and goes with each queued damage
	/// except at Wave1Timer, which passes 1. Integer thirds of base HP are used in the later steps,
	/// so a base HP of 300 or 301 queues 100.
	/// </summary>
	protected override void OnBeferPlayerAttack()
	{
		int attackNumber = 0;
		foreach (QuestCharacterUnit character in puzzleController.UnitCtrl.CharacterUnits)
		{
			if (character.IsReadyToAttack)   { attackNumber++; }
		}

		switch (stateMachine.CurrentState)
		{
			case QuestTutorialState.Wave1Timer:
				stateMachine.SetState (QuestTutorialState.Wave1CharacterBeforeAttack);
				// The next OnFinishPlayerTurn sees Wave1CharacterBeforeAttack and moves on to
				// Wave1CharacterTurnAfter.
				EnqueueDamageToEnemy (puzzleController.EnemyCtrl.Enemies[0].Data.Master.hp, 1);
				break;

			case QuestTutorialState.Wave1Chain3:
				// Damage comes from the first enemy's base HP, not from the rolled attack: three
				// times it, so this chain ends the wave before the next player turn.
				EnqueueDamageToEnemy (puzzleController.EnemyCtrl.Enemies[0].Data.Master.hp*3, attackNumber);
				break;

			case QuestTutorialState.Wave2CharacterTurnBefore:
				EnqueueDamageToEnemy (puzzleController.EnemyCtrl.Enemies[0].Data.Master.hp/3, attackNumber);
				break;

			case QuestTutorialState.Wave2Rotation6:
				EnqueueDamageToEnemy (puzzleController.EnemyCtrl.Enemies[0].Data.Master.hp/3, attackNumber);
				break;

			case QuestTutorialState.Wave3CharacterTurnBefore:
				EnqueueDamageToEnemy (puzzleController.EnemyCtrl.Enemies[0].Data.Master.hp/3, attackNumber);
				break;

			case QuestTutorialState.Wave3Manaburst:
				EnqueueDamageToEnemy (puzzleController.EnemyCtrl.Enemies[0].Data.Master.hp, attackNumber);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// activeEnemyNumber counts enemies that are alive, have Turn equal to 1 and are not stunned;
	/// only the first wave-1 enemy turn uses it, queuing TotalHP/20 per such enemy, so two active
	/// enemies with TotalHP 2000 queue 100 twice.
	/// </summary>
	protected override void OnBeferEnemyAttack()
	{
		int activeEnemyNumber = 0;
		foreach (QuestEnemyUnit enemy in puzzleController.EnemyCtrl.Enemies)
		{
			if (!enemy.IsDead && enemy.Data.Turn == 1 && !enemy.Data.IsStun)   { activeEnemyNumber++; }
		}
		
		switch (stateMachine.CurrentState)
		{
			case QuestTutorialState.Wave1CharacterTurnAfter:
				for (int i = 0; i < activeEnemyNumber; i++)
				{
					EnqueueDamageToCharacter (QuestDamageManager.Instance.BattleInfo.TotalHP/20);
				}
				break;

			case QuestTutorialState.Wave2CharacterTurnAfter:
				EnqueueDamageToCharacter (QuestDamageManager.Instance.BattleInfo.TotalHP/10);
				break;

			case QuestTutorialState.Wave2Rotation6:
				EnqueueDamageToCharacter (QuestDamageManager.Instance.BattleInfo.TotalHP/10);
				break;

			// Spreads 80% of current HP over all characters with integer division: CurrentHP 1000
			// with four characters gives 1000/10*8/4 = 200 each, and 999 gives 99*8/4 = 198.
			case QuestTutorialState.Wave3CharacterTurnBefore:
				int characterNumber = puzzleController.UnitCtrl.CharacterUnits.Count;
				int damage = QuestDamageManager.Instance.BattleInfo.CurrentHP/10*8/characterNumber;
				for (int i = 0; i < characterNumber; i++)
				{
					EnqueueDamageToCharacter (damage);
				}
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Keys on puzzleController.Wave: at 1 it loads color set 2 and queues an AlmightyAround panel,
	/// at 2 it loads set 3, and any other value changes nothing.
	/// </summary>
	protected override void OnClear()
	{
		switch (puzzleController.Wave)
		{
			case 1:
				QuestTutorialDataManager.Instance.SetPanelColorQueue (QuestTutorialPanelColors.First.GetPanelColors (2));
				QuestTutorialDataManager.Instance.EnqueueAlmightyPanel (QuestPanelColorType.AlmightyAround);
				break;

			case 2:
				QuestTutorialDataManager.Instance.SetPanelColorQueue (QuestTutorialPanelColors.First.GetPanelColors (3));
				break;
		}
	}
}
