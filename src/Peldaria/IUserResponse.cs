/*
 * Contract exposing a user's person, parties, items, accessories, characters, quest progress, seen
 * scenarios, open special areas and data links.
 */
using System.Collections.Generic;

namespace Peldaria
{
	public interface IUserResponse
	{
		List<PersonBattleParty> GetParties();
		List<PersonItem> GetItems();
		List<PersonAccessory> GetAccessories();
		PrivatePerson GetPerson();
		List<PersonCharacter> GetCharacters();
		List<PersonQuestAreaDifficulty> GetQuestStatus();
		List<int> GetSeenScenarioIds();
		List<int> GetOpenSpecialAreaIds();
		List<DataLink> GetDataLinks();
	}
}
