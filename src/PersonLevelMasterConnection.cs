/*
 * Fetches the first PersonLevelMaster row for the given level, or the default when none match.
 */
using Peldaria;
using System.Linq;

public class PersonLevelMasterConnection : MasterConnection<PersonLevelMaster> {
	public PersonLevelMaster GetByLevel(int level) {
		 return Load("level = " + level).FirstOrDefault(master => true);
	}
}
