/*
 * Reads QuestBoostMaster rows, either all grouped by boost type or only those of one type.
 */
using System.Collections.Generic;
using Peldaria;
using System.Linq;

public class QuestBoostMasterConnection : MasterConnection<QuestBoostMaster> {
	public QuestBoostMasterConnection() {
	}

	public Dictionary<PassiveCharacterEffect, List<QuestBoostMaster>> GetMastersDict() {
		var masters = Load();
		var dict = new Dictionary<PassiveCharacterEffect, List<QuestBoostMaster>>();

		// Rows are appended in load order, so two rows of one boost type become one list of two
		// under that key.
		foreach (var master in masters) {
			if (dict.ContainsKey(master.boost_type)) {
				dict[master.boost_type].Add(master);
			} else {
				dict.Add(master.boost_type, 
					new List<QuestBoostMaster>(){master});
			}
		}

		return dict;
	}

	public List<QuestBoostMaster> GetMastersByType(PassiveCharacterEffect boostType) {
		return Load("boost_type = " + (int)boostType).ToList();
	}
}
