/*
 * Party edit enums with explicit values; ComparePage starts at 1, the others at 0.
 */
namespace PartyEditEnum
{
	public enum ComparePage
	{
		Status = 1,
		Skill = 2
	}

	public enum PartyEditState
	{
		Select = 0,
		Compare = 1
	}

	public enum SortTypeEnum
	{
		Created = 0,
		Rarity = 1,
		Character = 2,
		Level = 3
	}
}
