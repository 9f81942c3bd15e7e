/*
 * Defines a quest unit: model node, GameObject, three HP values, healing, and damage from an
 * attacking unit.
 */
using UnityEngine;

public interface IQuestUnit : IUnit
{
    IModelNode UnitNode { get; }
    GameObject GameObject { get; }
    int TotalHp { get; }
    int CurrentHp { get; }
    int JudgeHp { get; }
    void Heal(int value);
    void Damage(int value, IQuestUnit attackUnit);
}
