/*
 * Holds a titled reward bundle made of an id, raw title and description keys that are localized on
 * read, and a list of IncentiveContent entries. It converts to and from a dictionary and a Photon
 * stream, carrying the contents as a nested list in both.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Jalvezo.Common;
using System.Linq;

namespace Peldaria {
	[Serializable]
	public class IncentiveMaster : IDLiteBase, IPhotonSerializable {
		public int id;
		public string title;
		public string description;
		public List<IncentiveContent> content_list;

		public IncentiveMaster() {}

		public IncentiveMaster(int id, string title, string description, List<IncentiveContent> content_list)
		{
			this.id = id;
			this.title = title;
			this.description = description;
			this.content_list = content_list;
		}

		public IncentiveMaster(IDictionary dict)
		{
			id = ParseInt(GetItem(dict, "id"));
			title = ParseString(GetItem(dict, "title"));
			description = ParseString(GetItem(dict, "description"));
			// Each list element is cast to a dictionary and parsed into one IncentiveContent.
			content_list = GetList(dict, "content_list", o => new IncentiveContent((IDictionary)o));
		}

		/// Contentの中身を1つ返す
		public IncentiveContent Content {
			get {
				// Returns the first entry, or null for an empty list; a null list throws.
				return content_list.FirstOrDefault (x => true);
			}
		}

		public override string ToString()
		{
			// content_list prints as the list's type name, not its entries.
			return "IncentiveMaster(id=" + id + ", title=" + title + ", description=" + description + ", content_list=" + content_list + ")";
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
			dict["id"] = id;
			dict["title"] = title;
			dict["description"] = description;
			dict["content_list"] = SerializeList<IncentiveContent>(content_list);
			return dict;
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, id);
			PhotonSerializeUtil.Write(ms, title);
			PhotonSerializeUtil.Write(ms, description);
			PhotonSerializeUtil.WriteClassList<IncentiveContent>(ms, content_list);
		}
		
		public void Deserialize(System.IO.MemoryStream ms)
		{
			id = PhotonSerializeUtil.ReadInt(ms);
			title = PhotonSerializeUtil.ReadString(ms);
			description = PhotonSerializeUtil.ReadString(ms);
			// The read order matches Serialize: id, title, description, then the list.
			content_list = PhotonSerializeUtil.ReadClassList<IncentiveContent>(ms);
		}
	}
}
