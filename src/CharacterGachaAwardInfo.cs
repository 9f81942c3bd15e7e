/*
 * Holds one gacha draw result: the drawn character, whether the character or its job was newly
 * obtained, and luck and medal counters.
 */
using Peldaria;


public class CharacterGachaAwardInfo
{
	public CharacterGachaAwardInfo(PersonCharacter character, bool isNewCharacter, bool isNewJob)
	{
		Character = character;
		IsNewCharacter = isNewCharacter;
		IsNewJob = isNewJob;
		// Both counters start at zero and, unlike the other properties, stay writable after
		// construction.
		LuckUpValue = 0;
		GetMedalValue = 0;
	}

	public PersonCharacter Character
	{
		get;
		private set;
	}

	public bool IsNewCharacter
	{
		get;
		private set;
	}

	public bool IsNewJob
	{
		get;
		private set;
	}
	
	public int LuckUpValue
	{
		get;
		set;
	}

	public int GetMedalValue
	{
		get;
		set;
	}
}
