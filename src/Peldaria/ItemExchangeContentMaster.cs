/*
 * Describes one entry in an exchange shop: the count it requires, the reward content it gives, its
 * id, how many times it may be exchanged, and a title and description localized on read. It
 * converts to and from a dictionary and a Photon stream, nesting the reward content in both.
 * ExchangeContent pairs it with an exchange count to decide availability.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Jalvezo.Common;

namespace Peldaria {
	[Serializable]
	public class ItemExchangeContentMaster : IDLiteBase, IPhotonSerializable {
		/// 必要枚数
		public int require_count;
		/// 取得コンテンツ
		public IncentiveContent content;
		/// 交換コンテンツID
		public int id;
		/// 交換回数制限
		public int count_limit;
		/// 交換コンテンツ名
		public string title;
		/// 交換コンテンツ説明
		public string description;

		public ItemExchangeContentMaster() {}

		public ItemExchangeContentMaster(int require_count, IncentiveContent content, int id, int count_limit, string title, string description) {
			this.require_count = require_count;
			this.content = content;
			this.id = id;
			this.count_limit = count_limit;
			this.title = title;
			this.description = description;
		}

		public ItemExchangeContentMaster(IDictionary dict)
		{
			require_count = ParseInt(GetItem (dict, "require_count"));
			// The content entry is cast to a dictionary and parsed into its own IncentiveContent.
			content = new IncentiveContent((IDictionary)GetItem(dict, "content"));
			id = ParseInt(GetItem(dict, "id"));
			count_limit = ParseInt(GetItem(dict, "count_limit"));
			title = ParseString(GetItem(dict, "title"));
			description = ParseString(GetItem(dict, "description"));
		}

		/// 交換制限が無く、無限に交換できるか
		public bool IsUnlimited {
			get {
				// 0 marks no limit, so a count_limit of 0 is never treated as a cap;
				// ExchangeContent.CanExchange checks this before comparing counts.
				return (count_limit == 0);
			}
		}

		public override string ToString() {
			return "ItemExchangeContentMaster(require_count=" + require_count + ", content=" + content + ", id=" + id + ", count_limit=" + count_limit + ", title=" + title + ", description=" + description + ")";
		}

		/// ローカライズタイトル
		public string Title {
			get {
				return Localizer.Translate(title);
			}
		}

		/// ローカライズ説明
		public string Description {
			get {
				return Localizer.Translate(description);
			}
		}

		public override Dictionary<string, object> Serialize()
		{
			var dict = new Dictionary<string, object>();
			dict["require_count"] = require_count;
			// The reward content is stored as its own nested dictionary.
			dict["content"] = content.Serialize();
			dict["id"] = id;
			dict["count_limit"] = count_limit;
			dict["title"] = title;
			dict["description"] = description;
			return dict;
		}

		/// <summary>
		/// The field order here and in Deserialize must match exactly, with the content written as
		/// a nested class between require_count and id.
		/// </summary>
		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, require_count);
			PhotonSerializeUtil.Write(ms, content);
			PhotonSerializeUtil.Write(ms, id);
			PhotonSerializeUtil.Write(ms, count_limit);
			PhotonSerializeUtil.Write(ms, title);
			PhotonSerializeUtil.Write(ms, description);
		}
		
		public void Deserialize(System.IO.MemoryStream ms)
		{
			require_count = PhotonSerializeUtil.ReadInt(ms);
			content = PhotonSerializeUtil.ReadClass<IncentiveContent>(ms);
			id = PhotonSerializeUtil.ReadInt(ms);
			count_limit = PhotonSerializeUtil.ReadInt(ms);
			title = PhotonSerializeUtil.ReadString(ms);
			description = PhotonSerializeUtil.ReadString(ms);
		}
	}
}
