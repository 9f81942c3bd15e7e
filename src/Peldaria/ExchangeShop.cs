/*
 * Combines an ItemExchangeShopMaster with a list of ExchangeContent items. The master is a single
 * nested object in both forms. item_list is built element by element from nested dictionaries, or
 * read as a class list that follows the master on the stream.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ExchangeShop : IDLiteBase, IPhotonSerializable {
		
		public ItemExchangeShopMaster master;
		public List<ExchangeContent> item_list;

		public ExchangeShop () {
		}
		
		public ExchangeShop (ItemExchangeShopMaster master, List<ExchangeContent> item_list){
			this.master = master;
			this.item_list = item_list;
		}
		
		public ExchangeShop(IDictionary dict) {
			// master is wrapped without a null check, and Serialize() calls master.Serialize()
			// directly, so both paths need a present master.
			this.master = new ItemExchangeShopMaster((IDictionary) GetItem(dict, "master"));
			this.item_list = GetList<ExchangeContent>(dict, "item_list", o => new ExchangeContent((IDictionary) o));
		}
		
		public override string ToString () {
    		return "ExchangeShop(master=" + this.master + ", item_list=" + this.item_list + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{
				{"master", this.master.Serialize()},
				{"item_list", IDLiteBase.SerializeList(this.item_list)},
			};
		}

		public void Serialize(MemoryStream ms) {
			PhotonSerializeUtil.Write(ms, this.master);
			PhotonSerializeUtil.WriteClassList(ms, this.item_list);
		}

		public void Deserialize(MemoryStream ms) {
			this.master = PhotonSerializeUtil.ReadClass<ItemExchangeShopMaster>(ms);
			this.item_list = PhotonSerializeUtil.ReadClassList<ExchangeContent>(ms);
		}
	}
}
