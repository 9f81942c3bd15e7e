/*
 * Represents a reply with no fields of its own. It yields an empty dictionary, writes and reads no
 * stream bytes, and passes dict only to the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class SendCPToFriendResponse : IDLiteBase, IPhotonSerializable
	{
		public SendCPToFriendResponse()
		{
		}

		public SendCPToFriendResponse(IDictionary dict) : base(dict)
		{
		}

		public override string ToString()
		{
			return "SendCPToFriendResponse()";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>();
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
		}

		/// <summary>
		/// Reads nothing, which matches Serialize(ms) writing nothing, so the stream position is
		/// left unchanged.
		/// </summary>
		public void Deserialize(System.IO.MemoryStream ms)
		{
		}
	}
}
