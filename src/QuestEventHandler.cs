/*
 * Keeps one lazily created shared registry of callback lists per quest event kind; Release drops
 * it, so the next Instance access starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestEventHandler {
  private static QuestEventHandler instance;

  public static QuestEventHandler Instance {
    get {
      if (instance == null) {
        instance = new QuestEventHandler();
      }
      return instance;
    }
  }

  public static void Release() {
    instance = null;
  }

  Dictionary<EventType, List<System.Action>> actionDic = new Dictionary<EventType, List<System.Action>>();

  public enum EventType {
    StartPlayerTurn,
    Rotation,
    MoveCharacter,
    Chain,
    BeforePlayerAttack,
    BeforeEnemyAttack,
    AfterPlayerAttack,
    AfterEnemyAttack,
    OpenActionSkillDialog,
    InvokeActionSkill,
    PopAlmightyPanel,
    InvokeAlmightyPanel,
    InvokeManaburst,
    PlayerDeath,
    Clear,
  }

  /// <summary>
  /// Duplicates are kept, so an action added twice runs twice per Invoke.
  /// </summary>
  public void Set(EventType type, System.Action action) {
    if (actionDic.ContainsKey(type)) {
      actionDic[type].Add(action);
    } else {
      actionDic.Add(type, new List<System.Action>() { action });
    }
  }

  /// <summary>
  /// Runs the type's actions in registration order; a type with nothing registered does nothing.
  /// </summary>
  public void Invoke(EventType type) {
    if (actionDic.ContainsKey(type)) {
      foreach (var action in actionDic[type]) {
        action.Invoke();
      }
    }
  }

  /// <summary>
  /// Drops every action of the type at once.
  /// </summary>
  public void Remove(EventType type) {
    if (actionDic.ContainsKey(type)) {
      actionDic.Remove(type);
    }
  }
}
