/*
 * Describes one shop entry, made of an IncentiveContent, a ShopType cost_type, and int and long
 * values, and converts it to and from a keyed dictionary and a binary MemoryStream. The enum
 * travels as its int value in the dictionary, and through an IConvertible write and ReadEnum in
 * the stream. Serialize(ms) writes id, content, cost_type, cost, display_order and release_end in
 * that order, and Deserialize must read in exactly that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ShopContentInfo : IDLiteBase, IPhotonSerializable
	{
		public int id;

		public IncentiveContent content;

		public ShopType cost_type;

		public int cost;

		public int display_order;

		public long release_end;

		public ShopContentInfo()
		{
		}

		public ShopContentInfo(int id, IncentiveContent content, ShopType cost_type, int cost, int display_order, long release_end)
		{
			this.id = id;
			this.content = content;
			this.cost_type = cost_type;
			this.cost = cost;
			this.display_order = display_order;
			this.release_end = release_end;
		}

		public ShopContentInfo(IDictionary dict)
		{
			id = ParseInt(GetItem(dict, "id"));
			content = new IncentiveContent((IDictionary)GetItem(dict, "content"));
			// The parsed int is cast straight to ShopType; C# accepts any int in this cast, so a
			// number with no named member, such as 99, becomes (ShopType)99 instead of failing.
			cost_type = (ShopType)ParseInt(GetItem(dict, "cost_type"));
			cost = ParseInt(GetItem(dict, "cost"));
			display_order = ParseInt(GetItem(dict, "display_order"));
			// This is the only long field here; the dictionary path uses ParseLong and the stream
			// path uses ReadLong, so changing its type means changing both paths.
			release_end = ParseLong(GetItem(dict, "release_end"));
		}

		public override string ToString()
		{
			return "ShopContentInfo(id=" + id + ", content=" + content + ", cost_type=" + cost_type + ", cost=" + cost + ", display_order=" + display_order + ", release_end=" + release_end + ")";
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
					"content",
					content.Serialize()
				},
				{
					"cost_type",
					(int)cost_type
				},
				{
					"cost",
					cost
				},
				{
					"display_order",
					display_order
				},
				{
					"release_end",
					release_end
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, id);
			PhotonSerializeUtil.Write(ms, content);
			PhotonSerializeUtil.Write(ms, (IConvertible)cost_type);
			PhotonSerializeUtil.Write(ms, cost);
			PhotonSerializeUtil.Write(ms, display_order);
			PhotonSerializeUtil.Write(ms, release_end);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			id = PhotonSerializeUtil.ReadInt(ms);
			content = PhotonSerializeUtil.ReadClass<IncentiveContent>(ms);
			cost_type = PhotonSerializeUtil.ReadEnum<ShopType>(ms);
			cost = PhotonSerializeUtil.ReadInt(ms);
			display_order = PhotonSerializeUtil.ReadInt(ms);
			release_end = PhotonSerializeUtil.ReadLong(ms);
		}
	}
}
