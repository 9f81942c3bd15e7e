/// <summary>
/// Lists status and drain effects, followed by three counter effects grouped last.
/// </summary>
public enum QuestProbabiliityType
{
    Poison,
    Stun,
    Seal,
    Burn,
    Freeze,
    Dark,
    HealAbnormal,
    Drain,

    CounterPoison,
    CounterStun,
    CounterAttack,
}
