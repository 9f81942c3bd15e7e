/*
 * Stands for a response with no fields of its own. Its dictionary form is a fresh empty
 * dictionary, its stream form writes and reads nothing, and dict is only handed to the base
 * constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class RejectFriendRequestResponse : IDLiteBase, IPhotonSerializable
	{
		public RejectFriendRequestResponse()
		{
		}

		public RejectFriendRequestResponse(IDictionary dict) : base(dict)
		{
		}

		public override string ToString()
		{
			return "RejectFriendRequestResponse()";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// Writes no bytes, so anything reading this type back must consume none either.
		/// </summary>
		public void Serialize(System.IO.MemoryStream ms)
		{
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
		}
	}
}
