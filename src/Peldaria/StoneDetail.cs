/*
 * Pairs a Product with a stone count and converts the pair to and from a keyed dictionary and a
 * binary MemoryStream. The Product is converted by its own methods, and in the stream it comes
 * before the int.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class StoneDetail : IDLiteBase, IPhotonSerializable
	{
		public Product product;

		public int stone;

		public StoneDetail()
		{
		}

		public StoneDetail(Product product, int stone)
		{
			this.product = product;
			this.stone = stone;
		}

		public StoneDetail(IDictionary dict)
		{
			// A value under "product" that is not an IDictionary makes the cast throw
			// InvalidCastException.
			product = new Product((IDictionary)GetItem(dict, "product"));
			stone = ParseInt(GetItem(dict, "stone"));
		}

		public override string ToString()
		{
			return "StoneDetail(product=" + product + ", stone=" + stone + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			// product must be set, because product.Serialize() on a null field throws
			// NullReferenceException.
			return new Dictionary<string, object>
			{
				{
					"product",
					product.Serialize()
				},
				{
					"stone",
					stone
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, product);
			PhotonSerializeUtil.Write(ms, stone);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			product = PhotonSerializeUtil.ReadClass<Product>(ms);
			stone = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
