/*
 * Carries a list of StoneDetail entries and a free_stone count, and converts both to and from a
 * keyed dictionary and a binary MemoryStream. In the stream, the list comes first and the int
 * second, and Deserialize reads them in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ShopStoneDetailResponse : IDLiteBase, IPhotonSerializable
	{
		public List<StoneDetail> details;

		public int free_stone;

		public ShopStoneDetailResponse()
		{
		}

		public ShopStoneDetailResponse(List<StoneDetail> details, int free_stone)
		{
			this.details = details;
			this.free_stone = free_stone;
		}

		public ShopStoneDetailResponse(IDictionary dict) : base(dict)
		{
			// details is built through StoneDetail's dictionary constructor, one element at a
			// time, while free_stone is parsed separately from its own key.
			details = GetList(dict, "details", (object o) => new StoneDetail((IDictionary)o));
			free_stone = ParseInt(GetItem(dict, "free_stone"));
		}

		public override string ToString()
		{
			return "ShopStoneDetailResponse(details=" + details + ", free_stone=" + free_stone + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"details",
					SerializeList(details)
				},
				{
					"free_stone",
					free_stone
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.WriteClassList(ms, details);
			PhotonSerializeUtil.Write(ms, free_stone);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			details = PhotonSerializeUtil.ReadClassList<StoneDetail>(ms);
			free_stone = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
