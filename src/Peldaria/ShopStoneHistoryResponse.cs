/*
 * Carries a list of StoneHistory entries plus two counts, purchased_stone and free_stone, and
 * converts them to and from a keyed dictionary and a binary MemoryStream. The stream holds the
 * list first and then the two ints, and Deserialize reads them in that same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ShopStoneHistoryResponse : IDLiteBase, IPhotonSerializable
	{
		public List<StoneHistory> history;

		public int purchased_stone;

		public int free_stone;

		public ShopStoneHistoryResponse()
		{
		}

		/// <summary>
		/// Keeps the caller's history list itself rather than a copy.
		/// </summary>
		public ShopStoneHistoryResponse(List<StoneHistory> history, int purchased_stone, int free_stone)
		{
			this.history = history;
			this.purchased_stone = purchased_stone;
			this.free_stone = free_stone;
		}

		public ShopStoneHistoryResponse(IDictionary dict) : base(dict)
		{
			history = GetList(dict, "history", (object o) => new StoneHistory((IDictionary)o));
			purchased_stone = ParseInt(GetItem(dict, "purchased_stone"));
			free_stone = ParseInt(GetItem(dict, "free_stone"));
		}

		public override string ToString()
		{
			return "ShopStoneHistoryResponse(history=" + history + ", purchased_stone=" + purchased_stone + ", free_stone=" + free_stone + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"history",
					SerializeList(history)
				},
				{
					"purchased_stone",
					purchased_stone
				},
				{
					"free_stone",
					free_stone
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			// The stream order is the history list, then purchased_stone, then free_stone.
			// Swapping the two int writes without also swapping the reads would exchange the two
			// counts on the reading side, for example 5 purchased and 2 free would read back as 2
			// purchased and 5 free.
			PhotonSerializeUtil.WriteClassList(ms, history);
			PhotonSerializeUtil.Write(ms, purchased_stone);
			PhotonSerializeUtil.Write(ms, free_stone);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			history = PhotonSerializeUtil.ReadClassList<StoneHistory>(ms);
			purchased_stone = PhotonSerializeUtil.ReadInt(ms);
			free_stone = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
