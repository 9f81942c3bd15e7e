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
		// The enum is written by name, not number, so the shop_type column must compare with that
		// text.
		return Load("shop_type = " + type.ToString());
	}
}
