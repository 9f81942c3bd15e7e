using UnityEngine;
using Peldaria;

/// <summary>
/// What is being edited on the departure screen: a copy of the chosen party, the index of the
/// character in it and that character's model.
/// </summary>
public class DepartureEditInfo
{
	public PersonBattleParty Party { get; set; }

	public int CharaIndex { get; set; }

	public GameObject Model { get; set; }

	public DepartureEditInfo()
	{
		CharaIndex = -1;
	}

	/// <summary>The edited character; null outside edit mode.</summary>
	public PartyCharacter PartyCharacter
	{
		get
		{
			if (Party == null || Party.characters == null || CharaIndex < 0 || Party.characters.Count <= CharaIndex)
				return null;
			return Party.characters[CharaIndex];
		}
	}
}
