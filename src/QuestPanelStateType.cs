/// <summary>
/// Lists panel states: Normal, Heal, a group from Poison to Dark, then None.
/// </summary>
public enum QuestPanelStateType
{
    Normal,
    Heal,

    Poison,
    Burn,
    Freeze,
    Jammer,
    Dark,

    None,
}
