/// <summary>
/// The kind of content a bottom view shows (BottomViewModel.Type): none, or the common
/// message with its allow and deny buttons.
/// </summary>
public enum BottomViewType
{
    None,
    Common,
}
