/*
 * Holds four values (id, shop_m_id, a ShopType cost_type and cost) and converts them to and from a
 * keyed dictionary and a binary MemoryStream. Serialize(ms) writes them in that order, and
 * Deserialize reads them back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ShopContentMaster : IDLiteBase, IPhotonSerializable
	{
		public int id;

		public int shop_m_id;

		public ShopType cost_type;

		public int cost;

		public ShopContentMaster()
		{
		}

		public ShopContentMaster(int id, int shop_m_id, ShopType cost_type, int cost)
		{
			this.id = id;
			this.shop_m_id = shop_m_id;
			this.cost_type = cost_type;
			this.cost = cost;
		}

		public ShopContentMaster(IDictionary dict)
		{
			id = ParseInt(GetItem(dict, "id"));
			shop_m_id = ParseInt(GetItem(dict, "shop_m_id"));
			// Any int in the data converts to ShopType, including numbers that match no named
			// member.
			cost_type = (ShopType)ParseInt(GetItem(dict, "cost_type"));
			cost = ParseInt(GetItem(dict, "cost"));
		}

		public override string ToString()
		{
			return "ShopContentMaster(id=" + id + ", shop_m_id=" + shop_m_id + ", cost_type=" + cost_type + ", cost=" + cost + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			// cost_type is stored as its underlying int, so (ShopType)3 goes out as 3. The
			// dictionary constructor later casts that number back into the enum.
			return new Dictionary<string, object>
			{
				{
					"id",
					id
				},
				{
					"shop_m_id",
					shop_m_id
				},
				{
					"cost_type",
					(int)cost_type
				},
				{
					"cost",
					cost
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, id);
			PhotonSerializeUtil.Write(ms, shop_m_id);
			PhotonSerializeUtil.Write(ms, (IConvertible)cost_type);
			PhotonSerializeUtil.Write(ms, cost);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			id = PhotonSerializeUtil.ReadInt(ms);
			shop_m_id = PhotonSerializeUtil.ReadInt(ms);
			cost_type = PhotonSerializeUtil.ReadEnum<ShopType>(ms);
			cost = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
