using Peldaria;
using System.Linq;

public class MasterDataVersionConnection : MasterConnection<MasterDataVersion> {
	public int GetMasterVersion() {
		// The key value is wrapped in double quotes inside the condition.
		MasterDataVersion version = Load("key = " + "\"" + ApiDictionary.Version + "\"").FirstOrDefault(master => true);
		if (version == null) {
			// When no row matches, the stored API version pref is deleted and 0 is returned.
			PlayerPrefsUtil.DeleteKey(PrefKey.CURRENT_API_VERSION);
			return 0;
		} 		
		return version.version;
	}
}
