/// <summary>Where a tutorial's description balloon sits on the screen, from the top down.</summary>
public enum TutorialUIPosition
{
	Top,
	HalfTop,
	Center,
	HalfBottom,
	Bottom,
}
