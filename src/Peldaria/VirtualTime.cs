/*
 * Carries a single integer offset and converts it to and from a dictionary under the key "offset"
 * and a binary stream.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
	/// <summary>
	/// 仮想環境時刻情報
	/// </summary>
	[System.Serializable]
	public class VirtualTime : IDLiteBase , IPhotonSerializable
	{
		public int offset;

		public VirtualTime() {}

		public VirtualTime (int offset)
		{
			this.offset = offset;
		}

		public VirtualTime (IDictionary dict)
		{
			this.offset = ParseInt(GetItem(dict, "offset"));
		}

		override public string ToString ()
		{
			return "VirtualTime(" +
				"offset=" + this.offset + ")";
		}

		override public Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"offset", this.offset},
			};
		}

		public void Serialize(MemoryStream ms)
		{
			// The stream form is only this one integer, so Deserialize reads exactly one int back.
			PhotonSerializeUtil.Write(ms, this.offset);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.offset = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
