/*
 * Holds a platform, a product id and a money amount, and converts them to and from a dictionary
 * and a binary stream. The dictionary and the stream use the same three fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
	[System.Serializable]
	public class VirtualMoneyQueue : IDLiteBase, IPhotonSerializable
	{
		public PlatformType platform;
		public string product_id;
		public int money;

		public VirtualMoneyQueue() {}

		public VirtualMoneyQueue (PlatformType platform, string product_id, int money)
		{
			this.platform = platform;
			this.product_id = product_id;
			this.money = money;
		}

		public VirtualMoneyQueue (IDictionary dict)
		{
			// Platform arrives as an integer and is cast back to the enum, matching the integer
			// Serialize() writes.
			this.platform = (PlatformType) ParseInt(GetItem(dict, "platform"));
			this.product_id = ParseNullableString(GetItem(dict, "product_id"));
			this.money = ParseInt(GetItem(dict, "money"));
		}

		override public string ToString ()
		{
			return "VirtualMoneyQueue(" +
				"platform=" + this.platform + ", " + "product_id=" + this.product_id + ", " + "money=" + this.money + ")";
		}

		override public Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"platform", (int) this.platform},
				{"product_id", this.product_id},
				{"money", this.money},
			};
		}

		public void Serialize(MemoryStream ms)
		{
			// Deserialize reads the fields in this same order (platform, product_id, money);
			// changing one order without the other misaligns the stream.
			PhotonSerializeUtil.Write(ms, this.platform);
			PhotonSerializeUtil.Write(ms, this.product_id);
			PhotonSerializeUtil.Write(ms, this.money);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.platform = PhotonSerializeUtil.ReadEnum<PlatformType>(ms);
			this.product_id = PhotonSerializeUtil.ReadString(ms);
			this.money = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
