/*
 * Pairs an exchange master entry with how many times it has already been exchanged, and decides
 * whether another exchange is allowed. It converts to and from a dictionary and a Photon stream,
 * nesting the master entry in each.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ExchangeContent : IDLiteBase, IPhotonSerializable
	{
		public ItemExchangeContentMaster master;
		public int exchange_count;

		/// Default Constructor
		public ExchangeContent() {}

		public ExchangeContent(ItemExchangeContentMaster master, int exchange_count) {
			this.master = master;
			this.exchange_count = exchange_count;
		}

		public ExchangeContent(IDictionary dict)
		{
			this.master = new ItemExchangeContentMaster((IDictionary)GetItem(dict, "master"));
			this.exchange_count = ParseInt(GetItem(dict, "exchange_count"));
		}


		/// 現在交換可能か？
		public bool CanExchange {
			get {
				// A count_limit of 0 means unlimited; otherwise exchange stops only when the
				// remaining count is exactly zero, e.g. limit 3 with 3 done gives false, with 2
				// done gives true.
				return (master.IsUnlimited || (master.count_limit - exchange_count) != 0);
			}
		}

		public override string ToString() {
			return "ExchangeContent(master=" + master + ", exchange_count=" + exchange_count + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			var dict = new Dictionary<string, object>();
			dict["master"] = master.Serialize();
			dict["exchange_count"] = exchange_count;
			return dict;
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, master);
			PhotonSerializeUtil.Write(ms, exchange_count);
		}
		
		public void Deserialize(System.IO.MemoryStream ms)
		{
			master = PhotonSerializeUtil.ReadClass<ItemExchangeContentMaster>(ms);
			exchange_count = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
