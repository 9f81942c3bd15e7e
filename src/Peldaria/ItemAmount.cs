/*
 * Pairs an item master id with an amount, resolving the item master lazily on first access and
 * caching it. It converts to and from a dictionary and a Photon stream, with the two fields in the
 * same order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Jalvezo.Common;

namespace Peldaria {
	[Serializable]
	public class ItemAmount : IDLiteBase, IPhotonSerializable {
		private ItemMaster masterCache;

		public int item_m_id;
		public int amount;

		public ItemAmount() {}

		public ItemAmount(int item_m_id, int amount) {
			this.item_m_id = item_m_id;
			this.amount = amount;
		}

		public ItemAmount(IDictionary dict)
		{
			item_m_id = ParseInt(GetItem(dict, "item_m_id"));
			amount = ParseInt(GetItem(dict, "amount"));
		}

		/// マスタデータ
		public ItemMaster Master {
			get {
				// Only a non-null result is kept, so a missing item is queried again on every
				// read; the cache is not cleared if item_m_id changes later.
				if (masterCache != null) {
					return masterCache;
				}
				using (var conn = new ItemMasterConnection()) {
					masterCache = conn.GetById(item_m_id);
				}
				return masterCache;
			}
		}

		public override string ToString() {
			return "ItemAmount(item_m_id=" + item_m_id + ", amount=" + amount + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			var dict = new Dictionary<string, object>();
			dict["item_m_id"] = item_m_id;
			dict["amount"] = amount;
			return dict;
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, item_m_id);
			PhotonSerializeUtil.Write(ms, amount);
		}
		
		public void Deserialize(System.IO.MemoryStream ms)
		{
			item_m_id = PhotonSerializeUtil.ReadInt(ms);
			amount = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
