/*
 * Describes an exchange shop with an id, a title key localized on read, image and web view ids,
 * the ticket item id and a release end value. Every construction path except the default
 * constructor looks up the ticket item master by item_m_id and stores it in the public
 * TicketItemMaster field, and Deserialize does the same. That field is not serialized itself.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Jalvezo.Common;

namespace Peldaria {
	[Serializable]
	public class ItemExchangeShopMaster : IDLiteBase, IPhotonSerializable {
		/// <summary>
		/// Filled by Initialize from item_m_id, and left null by the default constructor until
		/// Deserialize runs.
		/// </summary>
		public ItemMaster TicketItemMaster;

		/// ID
		public int id;
		/// 交換所名
		public string title;
		/// 画像
		public string image;
		/// Webビューのid
		public string webview_id;
		/// アイテムマスタの対応id
		public int item_m_id;
		/// リリース終了時間
		public long release_end;

		public ItemExchangeShopMaster() {}

		public ItemExchangeShopMaster(int id, string title, string image, string webview_id, int item_m_id, long release_end) {
			this.id = id;
			this.title = title;
			this.image = image;
			this.webview_id = webview_id;
			this.item_m_id = item_m_id;
			this.release_end = release_end;
			Initialize();
		}

		public ItemExchangeShopMaster(IDictionary dict)
		{
			id = ParseInt(GetItem(dict, "id"));
			title = ParseString(GetItem(dict, "title"));
			image = ParseString(GetItem(dict, "image"));
			webview_id = ParseString(GetItem(dict, "webview_id"));
			item_m_id = ParseInt(GetItem(dict, "item_m_id"));
			// release_end is parsed as a long here and read with ReadLong in Deserialize, so it
			// stays 64-bit on every path.
			release_end = ParseLong(GetItem(dict, "release_end"));
			Initialize();
		}

		private void Initialize()
		{
			using (var conn = new ItemMasterConnection())
			{
				TicketItemMaster = conn.GetById(item_m_id);
			}
		}

		public override string ToString() {
			return "ItemExchangeShopMaster(id=" + id + ", title=" + title + ", image=" + image + ", webview_id=" + webview_id + ", item_m_id=" + item_m_id + ", release_end=" + release_end + ")";
		}

		/// ローカライズタイトル
		public string Title {
			get {
				return Localizer.Translate(title);
			}
		}

		public override Dictionary<string, object> Serialize()
		{
			var dict = new Dictionary<string, object>();
			dict["id"] = id;
			dict["title"] = title;
			dict["image"] = image;
			dict["webview_id"] = webview_id;
			dict["item_m_id"] = item_m_id;
			dict["release_end"] = release_end;
			return dict;
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, id);
			PhotonSerializeUtil.Write(ms, title);
			PhotonSerializeUtil.Write(ms, image);
			PhotonSerializeUtil.Write(ms, webview_id);
			PhotonSerializeUtil.Write(ms, item_m_id);
			PhotonSerializeUtil.Write(ms, release_end);
		}
		
		public void Deserialize(System.IO.MemoryStream ms)
		{
			id = PhotonSerializeUtil.ReadInt(ms);
			title = PhotonSerializeUtil.ReadString(ms);
			image = PhotonSerializeUtil.ReadString(ms);
			webview_id = PhotonSerializeUtil.ReadString(ms);
			item_m_id = PhotonSerializeUtil.ReadInt(ms);
			release_end = PhotonSerializeUtil.ReadLong(ms);
			// Reruns the ticket lookup, because TicketItemMaster is rebuilt from item_m_id rather
			// than read from the stream.
			Initialize();
		}
	}
}
