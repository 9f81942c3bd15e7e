/*
 * An empty class with only a parameterless constructor and no state.
 */
using UnityEngine;
using Jalvezo.Common;
using Peldaria;

public class QuestResultCommand {
	public QuestResultCommand () {
	}
}
