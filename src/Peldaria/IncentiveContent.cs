/*
 * Describes one reward as a content type, an id and an amount. From these it derives which master
 * table to use, the id to look up, and the amount and title to show. For character types the
 * amount field carries a job model id instead, so ContentAmount reports 1 and ExtraParameter
 * returns the raw value. The master is resolved lazily through ContentId and cached in a private
 * field that is not serialized.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Jalvezo.Common;

namespace Peldaria {
	[Serializable]
	public class IncentiveContent : IDLiteBase, IPhotonSerializable {
		private IThumbnail master;

		public int content_id;
		public ContentType content_type;
		public int content_amount;

		public enum MasterType{
			Item,
			Accessory,
			Character
		}

		/// <summary>
		/// Fallback ids used by ExchangeIdByType for the stone, coin, medal and mission point types
		/// when they arrive without a positive content_id.
		/// </summary>
		private static readonly int Coin = 100002;
		private static readonly int Stone = 100003;
		private static readonly int Medal = 100004;
		private static readonly int MissionPoint = 100005;

		public IncentiveContent() {}

		public IncentiveContent(int content_id, ContentType content_type, int content_amount)
		{
			this.content_id = content_id;
			this.content_type = content_type;
			this.content_amount = content_amount;
		}

		public IncentiveContent(IDictionary dict)
		{
			content_id = ParseInt(GetItem(dict, "content_id"));
			content_type = (ContentType)ParseInt(GetItem(dict, "content_type"));
			content_amount = ParseInt(GetItem(dict, "content_amount"));
		}

		/// コンテンツID
		public int ContentId {
			get {
				return ExchangeIdByType ();
			}
		}

		/// 個数
		public int ContentAmount {
			get {
				switch (ContentMasterType) {
				case MasterType.Item:
				case MasterType.Accessory:
					return content_amount;
				case MasterType.Character:
					return 1;
				}
				return 0;
			}
		}

		/// 名称
		public string Title {
			get {
				switch (ContentMasterType) {
				case MasterType.Item:
				case MasterType.Accessory:
					return Master.Title;
				case MasterType.Character:
					string jobName;
					using(var conn = new JobModelMasterConnection()){
						// For characters the title is prefixed with the job name, e.g. job name
						// "X" and character title "Y" give "X Y"; ExtraParameter supplies the job
						// model id.
						jobName = conn.GetById(ExtraParameter).Name;
					}
					return jobName + " " + Master.Title;
				}
				return string.Empty;
			}
		}

		/// 追加パラメーター
		public int ExtraParameter {
			get {
				switch (ContentMasterType) {
				case MasterType.Item:
				case MasterType.Accessory:
					return 0;
				case MasterType.Character:
					return content_amount;
				}
				return 0;
			}
		}

		/// マスタ
		public IThumbnail Master {
			get {
				// Kept only after a non-null lookup, so a missing master is queried again on the
				// next read.
				if (master != null) {
					return master;
				}
				switch (ContentMasterType) {
				case MasterType.Character:
					using(var conn = new CharacterMasterConnection()){
						master = conn.GetById(ContentId);
					}
					break;
				case MasterType.Accessory:
					using(var conn = new AccessoryMasterConnection()){
						master = conn.GetById(ContentId);
					}
					break;
				case MasterType.Item:
					using(var conn = new ItemMasterConnection()){
						master = conn.GetById(ContentId);
					}
					break;
				}
				return master;
			}
		}

		/// <summary>
		/// Maps each content type to one of the three master tables. external_job_tree and
		/// pre_registration count as characters, and any unlisted type falls back to Item.
		/// </summary>
		public MasterType ContentMasterType {
			get {
				switch (content_type) {
				case ContentType.character:
				case ContentType.pre_registration:
					return MasterType.Character;
				case ContentType.accessory:
					return MasterType.Accessory;
				case ContentType.item:
				case ContentType.stone:
				case ContentType.coin:
				case ContentType.medal:
				case ContentType.mission_point:
					return MasterType.Item;
				case ContentType.external_job_tree:
					return MasterType.Character;
				default:
					return MasterType.Item;
				}
			}
		}

		/// content_typeから交換タイプを返す
		private int ExchangeIdByType() {
			// A positive content_id always wins, and only 0 or negative ids are replaced; e.g.
			// coin with id 0 gives the Coin id, while item with id 0 stays 0.
			if (content_id > 0) {
				return content_id;
			}
			switch (content_type) {
			case ContentType.stone:
				return Stone;
			case ContentType.coin:
				return Coin;
			case ContentType.medal:
				return Medal;
			case ContentType.mission_point:
				return MissionPoint;
			default:
				return content_id;
			}
		}

		public override string ToString()
		{
			return "IncentiveContent(content_id=" + content_id + ", content_type=" + content_type + ", content_amount=" + content_amount + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			var dict = new Dictionary<string, object>();
			dict["content_id"] = content_id;
			dict["content_type"] = (int)content_type;
			dict["content_amount"] = content_amount;
			return dict;
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, content_id);
			PhotonSerializeUtil.Write(ms, (int)content_type);
			PhotonSerializeUtil.Write(ms, content_amount);
		}
		
		public void Deserialize(System.IO.MemoryStream ms)
		{
			content_id = PhotonSerializeUtil.ReadInt(ms);
			// The type comes back as an enum from the int that Serialize writes, so the field
			// order must match.
			content_type = PhotonSerializeUtil.ReadEnum<ContentType>(ms);
			content_amount = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
