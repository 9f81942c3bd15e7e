/*
 * Internal position indices, and signed switch directions where Left is -1 and Right is 1.
 */
namespace PartyEnum
{
	internal enum PositionIndexEnum
	{
		Center = 0,
		Left = 1,
		Right = 2
	}

	internal enum SwitchDirectionEnum
	{
		None = 0,
		Left = -1,
		Right = 1
	}
}
