/*
 * Holds the header's stamina, remaining time and stone values, which the header sub-controllers
 * bind to for display.
 */
using Jackpot;

public class HeaderViewModel
{
    public HeaderViewModel()
    {
        Stamina = new BindableObject<int>(-1);
        RemainTime = new BindableObject<long>(long.MaxValue);
        Stone = new BindableObject<int>(-1);
    }

    // current stamina
    public BindableObject<int> Stamina { get; private set; }

    // remain time
    public BindableObject<long> RemainTime { get; private set; }

    // current stone
    public BindableObject<int> Stone { get; private set; }
}
