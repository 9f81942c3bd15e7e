/*
 * Fetches the first price master row whose rarity matches the given value, or the default when
 * none loads.
 */
using System.Linq;
using Peldaria;

public class AccessoryCompositionPriceMasterConnection: MasterConnection<AccessoryCompositionPriceMaster> {

	public AccessoryCompositionPriceMaster GetByRarity(int rarity) {
		return Load("rarity = " + rarity).FirstOrDefault(master => true);
	}
}
