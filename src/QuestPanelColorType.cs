/// <summary>
/// A puzzle panel's colour: the three normal colours a character stands on, and the almighty
/// panels (any colour) named after the direction they reach.
/// </summary>
public enum QuestPanelColorType
{
	None,
	Red,
	Blue,
	Yellow,
	AlmightyRightOblique,
	AlmightyLeftOblique,
	AlmightyHorizontal,
	AlmightyAround,
}
