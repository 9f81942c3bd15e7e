/*
 * Holds the party edit screen's state as bindable values that the command writes and the views
 * read: mode, compare page, drawn character list, the two characters being compared, filter and
 * sort order. Each bindable is created in the constructor with default contents. The cancel and
 * determine actions stay null until Init.
 */
using Jackpot;
using Peldaria;
using System;

public class PartyEditViewModel
{
    public BindableObject<PartyEditEnum.PartyEditState> State { get; private set; }
    public BindableObject<PartyEditEnum.ComparePage> ComparePage { get; private set; }
    public BindableList<PartyEditCharacterInfo> DrawnCharacterList { get; private set; }
    public BindableObject<PartyEditCharacterInfo> FromCharacter { get; private set; }
    public BindableObject<PartyEditCharacterInfo> ToCharacter { get; private set; }
    public Action CancelAction { get; private set; }
    public Action DetermineAction { get; private set; }
    public BindableObject<JobKind> RefineType { get; private set; }
    public BindableObject<PartyEditEnum.SortTypeEnum> SortType { get; private set; }

    public PartyEditViewModel()
    {
        State = new BindableObject<PartyEditEnum.PartyEditState>();
        ComparePage = new BindableObject<PartyEditEnum.ComparePage>();
        DrawnCharacterList = new BindableList<PartyEditCharacterInfo>();
        FromCharacter = new BindableObject<PartyEditCharacterInfo>();
        ToCharacter = new BindableObject<PartyEditCharacterInfo>();
        RefineType = new BindableObject<JobKind>();
        SortType = new BindableObject<PartyEditEnum.SortTypeEnum>();
    }

    /// <summary>
    /// Sets the two actions after construction, so the view model can exist before they are ready.
    /// </summary>
    public void Init(Action cancelAction, Action determineAction)
    {
        CancelAction = cancelAction;
        DetermineAction = determineAction;
    }

}
