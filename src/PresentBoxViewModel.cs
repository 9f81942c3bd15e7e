/*
 * Holds the bindable page items and total count shared by the command and the controller; the
 * count starts at -1 before the first fetch.
 */
using Jackpot;

public class PresentBoxViewModel
{
    public PresentBoxViewModel()
    {
        DrawnItemInfoList = new BindableList<PresentItemInfo>();
        PresentCount = new BindableObject<int>(-1);
    }

    public BindableList<PresentItemInfo> DrawnItemInfoList { get; private set; }
    public BindableObject<int> PresentCount { get; private set; }
}
