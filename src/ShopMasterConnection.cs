/*
 * Reads ShopMaster rows by id, returning the first match, or by shop type, returning every match.
 */
using System.Collections.Generic;
using System.Linq;
using Peldaria;

public class ShopMasterConnection : MasterConnection<ShopMaster>
{
	public ShopMasterConnection() { }
	public ShopMaster GetById(int id)
	{
		return Load("id = " + id).FirstOrDefault((master) => true);
	}
	public IEnumerable<ShopMaster> GetByType(ShopType type)
	{
		// The shop_type column holds the enum's number.
		return Load("shop_type = " + (int)type);
	}
}
