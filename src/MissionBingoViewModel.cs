/*
 * Holds the bindable bingo card and mission point total; the points start at -1 until a value is
 * pushed.
 */
using Jackpot;
using Peldaria;

public class MissionBingoViewModel
{
    public BindableObject<MissionBingoCard> Card { get; private set; }

    public BindableObject<int> MissionPoint { get; private set; }

    #region Constructor

    public MissionBingoViewModel()
    {
        Card = new BindableObject<MissionBingoCard>();
        MissionPoint = new BindableObject<int>(-1);
    }

    #endregion
}
