/*
 * Holds a list of ShopContentInfo entries and converts it to and from a keyed dictionary and a
 * binary MemoryStream. Each element is converted by ShopContentInfo's own methods in both forms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ShopContentListResponse : IDLiteBase, IPhotonSerializable
	{
		public List<ShopContentInfo> shop_contents;

		public ShopContentListResponse()
		{
		}

		public ShopContentListResponse(List<ShopContentInfo> shop_contents)
		{
			this.shop_contents = shop_contents;
		}

		public ShopContentListResponse(IDictionary dict) : base(dict)
		{
			shop_contents = GetList(dict, "shop_contents", (object o) => new ShopContentInfo((IDictionary)o));
		}

		public override string ToString()
		{
			// List<T>.ToString() returns the type name, so this text shows no entries; a null list
			// adds an empty string at that spot.
			return "ShopContentListResponse(shop_contents=" + shop_contents + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"shop_contents",
					SerializeList(shop_contents)
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.WriteClassList(ms, shop_contents);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			shop_contents = PhotonSerializeUtil.ReadClassList<ShopContentInfo>(ms);
		}
	}
}
