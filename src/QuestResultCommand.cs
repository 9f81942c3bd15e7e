using UnityEngine;
using Jalvezo.Common;
using Peldaria;
using Jackpot.StateMachine;

/// <summary>
/// No members; creating one has no side effects.
/// </summary>
public class QuestResultCommand {
	public QuestResultCommand () {
	}
}
