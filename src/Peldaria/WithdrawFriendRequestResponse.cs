/*
 * Represents a response with no fields of its own: the dictionary constructor only passes the data
 * to the base class, and both serialize forms write nothing, so Deserialize reads nothing from the
 * stream.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Jalvezo.Common;

namespace Peldaria
{
	/// <summary>
	/// フレンド申請取り消し
	/// </summary>
	[System.Serializable]
	public class WithdrawFriendRequestResponse : IDLiteBase, IPhotonSerializable
	{
		public WithdrawFriendRequestResponse() {}

		public WithdrawFriendRequestResponse (IDictionary dict) : base(dict)
		{
		}

		override public string ToString ()
		{
			return "WithdrawFriendRequestResponse(" +
				")";
		}

		override public Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
			};
		}

		public void Serialize(MemoryStream ms)
		{
		}

		public void Deserialize(MemoryStream ms)
		{
		}
	}
}
