/// <summary>
/// チュートリアルで使用するugui要素のマーカー
/// </summary>
public enum TutorialMarkerKey
{
    /// <summary>
    /// EMPTY is declared first, so it has value 0 and is what an unassigned TutorialMarkerKey field
    /// holds by default.
    /// </summary>
    EMPTY,
    CharacterListTarget,
    JobChangeTarget,
    JobTree,
    JobTreeEntire,
    JobTreeEvolution,
    JobTreeEvolutionTarget,
    JobTreeEvolutionToastEntire,
    JobTreePowerup,
    MasterBonusOk,
    MasterBonusParamBonus,
    Party,
    PartyEditJobChange,
    PartyEditTarget,
    PowerupBack,
    PowerupBottomViewCoin,
    PowerupBottomViewOk,
    PowerupBottomViewPlus,
    PowerupBottonViewEntire,
    PowerupMaterialTarget,
    PowerupStart,
    Quest,
    Quest1_1,
    QuestHelperTarget,
    QuestMapBottomViewEntire,
    QuestResultDropTarget,
    QuestResultEntire,
    QuestResultFrendRequestTarget,
    QuestResultOk,
    QuestSolo,
    QuestStart,
    CommonBottomViewPopupOk,
    CharacterGachaSingle,
    StoneUsePopupOk,
    
    /// <summary>
    /// New keys belong at the end so that earlier keys keep their implicit numbers wherever a key
    /// is stored as its integer.
    /// </summary>
    Rarity3TreeNodeTarget,
    Rarity4TreeNodeTarget,
}
