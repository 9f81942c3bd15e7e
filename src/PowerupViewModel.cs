/*
 * Bindable state shared by the powerup views. The scene controller creates one instance and passes
 * it to each view. Each integer value starts at -1 until it is set.
 */
using Jackpot;

public class PowerupViewModel
{
    public PowerupViewModel()
    {
        this.PersonStone = new BindableObject<int>(-1);
        this.ExpOfUntilNextLv = new BindableObject<int>(-1);
        this.FocusableCellViews = new BindableList<BaseItemCellView>();
        this.ItemCells = new BindableList<ItemCell>();
        this.MaxAddExp = new BindableObject<int>(-1);
        this.MaxAddLuck = new BindableObject<int>(-1);
    }

    public BindableObject<int> PersonStone { get; private set; }

    public BindableObject<int> ExpOfUntilNextLv { get; private set; }

    public BindableList<BaseItemCellView> FocusableCellViews { get; private set; }

    public BindableList<ItemCell> ItemCells { get; private set; }

    public BindableObject<int> MaxAddExp { get; private set; }

    public BindableObject<int> MaxAddLuck { get; private set; }
}
