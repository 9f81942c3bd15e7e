/// <summary>What one step of a quest tutorial does with the mask (QuestTutorialMaskData.Exec).</summary>
public enum QuestTutorialMaskType
{
	/// <summary>Whole-screen mask with a description; a tap anywhere goes on.</summary>
	Mask,
	/// <summary>Mask with a hole over the target and a description; a tap anywhere goes on.</summary>
	MaskWithHole,
	/// <summary>Mask with a hole that lets the tap through to the target.</summary>
	HoleTouchEnable,
	/// <summary>Keeps the mask and changes only the description.</summary>
	UpdateDescription,
}
