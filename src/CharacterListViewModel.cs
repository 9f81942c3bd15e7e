/*
 * Holds the character list's bindable state: the characters to draw in display order, and the
 * current sort type. The sort type starts as JobKind.full, so the All filter is selected at first.
 */
using Peldaria;
using Jackpot;

public class CharacterListViewModel
{
    public CharacterListViewModel()
    {
        DrawnCharacterList = new BindableList<PersonCharacter>();
        CurrentSortType = new BindableObject<JobKind>(JobKind.full);
    }

    /// <summary> 絞り込み結果を表示するキャラクターのか表示順を保持 </summary>
    public BindableList<PersonCharacter> DrawnCharacterList { get; private set; }

    /// <summary> 現在のソート方法 </summary>
    public BindableObject<JobKind> CurrentSortType { get; private set; }
}
