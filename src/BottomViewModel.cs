/*
 * Exposes the bottom view type as a bindable value, allocated at construction.
 */
using System;
using Jackpot;

public class BottomViewModel
{
    public BottomViewModel()
    {
        Type = new BindableObject<BottomViewType>();
    }
    public BindableObject<BottomViewType> Type { get; set; }
}
