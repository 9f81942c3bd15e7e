/*
 * Holds the two bindable values the footer shares: the current scene name and the held button. The
 * held button starts as None, so no button is raised at first.
 */
using Jackpot;

public class FooterViewModel
{
    public BindableObject<string> SceneName { get; set; }
    public BindableObject<FooterButtonViewController.ButtonType> PressedButton { get; set; }

    public FooterViewModel()
    {
        this.SceneName = new BindableObject<string>();
        this.PressedButton = new BindableObject<FooterButtonViewController.ButtonType>(FooterButtonViewController.ButtonType.None);
    }
}
