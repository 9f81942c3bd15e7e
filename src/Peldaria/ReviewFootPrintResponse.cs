/*
 * Wraps a single PrivatePerson named me and converts it to and from a keyed dictionary and a
 * binary MemoryStream. In every direction, the nested conversion is handed to PrivatePerson
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class ReviewFootPrintResponse : IDLiteBase, IPhotonSerializable
	{
		public PrivatePerson me;

		public ReviewFootPrintResponse()
		{
		}

		public ReviewFootPrintResponse(PrivatePerson me)
		{
			this.me = me;
		}

		public ReviewFootPrintResponse(IDictionary dict) : base(dict)
		{
			// A value under "me" that is not an IDictionary makes the cast throw
			// InvalidCastException.
			me = new PrivatePerson((IDictionary)GetItem(dict, "me"));
		}

		public override string ToString()
		{
			return "ReviewFootPrintResponse(me=" + me + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			// me must be set before this call, because me.Serialize() on a null field throws
			// NullReferenceException.
			return new Dictionary<string, object>
			{
				{
					"me",
					me.Serialize()
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, me);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			me = PhotonSerializeUtil.ReadClass<PrivatePerson>(ms);
		}
	}
}
