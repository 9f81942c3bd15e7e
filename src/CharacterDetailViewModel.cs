/*
 * Holds the bindable luck value, which starts at -1 until set.
 */
using Jackpot;

public class CharacterDetailViewModel
{
	public BindableObject<int> Luck { get; private set; }

	public CharacterDetailViewModel()
	{
		Luck = new BindableObject<int>(-1);
	}
}
