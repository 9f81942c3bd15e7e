/*
 * Holds a list of ShopPurchaseHistory records and converts it to and from a keyed dictionary and a
 * binary MemoryStream. Each record is converted by its own type in every direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ShopHistoryResponse : IDLiteBase, IPhotonSerializable
	{
		public List<ShopPurchaseHistory> history;

		public ShopHistoryResponse()
		{
		}

		/// <summary>
		/// Keeps the caller's list reference itself, so entries added to it later by the caller
		/// appear here too.
		/// </summary>
		public ShopHistoryResponse(List<ShopPurchaseHistory> history)
		{
			this.history = history;
		}

		public ShopHistoryResponse(IDictionary dict) : base(dict)
		{
			history = GetList(dict, "history", (object o) => new ShopPurchaseHistory((IDictionary)o));
		}

		public override string ToString()
		{
			return "ShopHistoryResponse(history=" + history + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"history",
					SerializeList(history)
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.WriteClassList(ms, history);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			history = PhotonSerializeUtil.ReadClassList<ShopPurchaseHistory>(ms);
		}
	}
}
