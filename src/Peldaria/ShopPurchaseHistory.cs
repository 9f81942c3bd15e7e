/*
 * Records one purchase as ten values: a long id, int fields for person, shop, content, amounts and
 * costs, and two enums, ContentType and ShopType. It converts them to and from a keyed dictionary
 * and a binary MemoryStream. In the dictionary, both enums are stored as ints and cast back on
 * reading; in the stream, they are written through IConvertible and read with ReadEnum.
 * Serialize(ms) writes the ten values in declaration order and Deserialize reads them in that same
 * order, so adding or moving a field means editing both methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ShopPurchaseHistory : IDLiteBase, IPhotonSerializable
	{
		/// <summary>
		/// This is the only long field; the dictionary path uses ParseLong and the stream path uses
		/// ReadLong, so changing it to int means changing both paths.
		/// </summary>
		public long id;

		public int person_id;

		public int shop_id;

		public ContentType content_type;

		public int content_id;

		public int buy_amount;

		public int total_buy_amount;

		public int total_cost;

		public ShopType cost_type;

		public int cost;

		public ShopPurchaseHistory()
		{
		}

		public ShopPurchaseHistory(long id, int person_id, int shop_id, ContentType content_type, int content_id, int buy_amount, int total_buy_amount, int total_cost, ShopType cost_type, int cost)
		{
			this.id = id;
			this.person_id = person_id;
			this.shop_id = shop_id;
			this.content_type = content_type;
			this.content_id = content_id;
			this.buy_amount = buy_amount;
			this.total_buy_amount = total_buy_amount;
			this.total_cost = total_cost;
			this.cost_type = cost_type;
			this.cost = cost;
		}

		public ShopPurchaseHistory(IDictionary dict)
		{
			// Each field is taken from the key of the same name, so the order of these lookups
			// does not need to follow the stream order.
			id = ParseLong(GetItem(dict, "id"));
			person_id = ParseInt(GetItem(dict, "person_id"));
			shop_id = ParseInt(GetItem(dict, "shop_id"));
			// Both enums arrive as numbers and are cast; C# allows any int in such a cast, so an
			// unknown code becomes an unnamed ContentType value instead of throwing.
			content_type = (ContentType)ParseInt(GetItem(dict, "content_type"));
			content_id = ParseInt(GetItem(dict, "content_id"));
			buy_amount = ParseInt(GetItem(dict, "buy_amount"));
			total_buy_amount = ParseInt(GetItem(dict, "total_buy_amount"));
			total_cost = ParseInt(GetItem(dict, "total_cost"));
			cost_type = (ShopType)ParseInt(GetItem(dict, "cost_type"));
			cost = ParseInt(GetItem(dict, "cost"));
		}

		public override string ToString()
		{
			return "ShopPurchaseHistory(id=" + id + ", person_id=" + person_id + ", shop_id=" + shop_id + ", content_type=" + content_type + ", content_id=" + content_id + ", buy_amount=" + buy_amount + ", total_buy_amount=" + total_buy_amount + ", total_cost=" + total_cost + ", cost_type=" + cost_type + ", cost=" + cost + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"id",
					id
				},
				{
					"person_id",
					person_id
				},
				{
					"shop_id",
					shop_id
				},
				{
					"content_type",
					(int)content_type
				},
				{
					"content_id",
					content_id
				},
				{
					"buy_amount",
					buy_amount
				},
				{
					"total_buy_amount",
					total_buy_amount
				},
				{
					"total_cost",
					total_cost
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
			// Deserialize reads these back one at a time in exactly this order. Adding, removing
			// or reordering a write without the matching change there gives later fields the wrong
			// values or makes the read fail.
			PhotonSerializeUtil.Write(ms, id);
			PhotonSerializeUtil.Write(ms, person_id);
			PhotonSerializeUtil.Write(ms, shop_id);
			PhotonSerializeUtil.Write(ms, (IConvertible)content_type);
			PhotonSerializeUtil.Write(ms, content_id);
			PhotonSerializeUtil.Write(ms, buy_amount);
			PhotonSerializeUtil.Write(ms, total_buy_amount);
			PhotonSerializeUtil.Write(ms, total_cost);
			PhotonSerializeUtil.Write(ms, (IConvertible)cost_type);
			PhotonSerializeUtil.Write(ms, cost);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			id = PhotonSerializeUtil.ReadLong(ms);
			person_id = PhotonSerializeUtil.ReadInt(ms);
			shop_id = PhotonSerializeUtil.ReadInt(ms);
			content_type = PhotonSerializeUtil.ReadEnum<ContentType>(ms);
			content_id = PhotonSerializeUtil.ReadInt(ms);
			buy_amount = PhotonSerializeUtil.ReadInt(ms);
			total_buy_amount = PhotonSerializeUtil.ReadInt(ms);
			total_cost = PhotonSerializeUtil.ReadInt(ms);
			cost_type = PhotonSerializeUtil.ReadEnum<ShopType>(ms);
			cost = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
