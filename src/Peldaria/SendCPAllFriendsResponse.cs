/*
 * Holds a list of FriendWithPersonInfo entries and moves it between a keyed dictionary and a
 * binary MemoryStream. The list is the only value, and each element is converted by its own type
 * in every direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class SendCPAllFriendsResponse : IDLiteBase, IPhotonSerializable
	{
		public List<FriendWithPersonInfo> friend_list;

		public SendCPAllFriendsResponse()
		{
		}

		public SendCPAllFriendsResponse(List<FriendWithPersonInfo> friend_list)
		{
			this.friend_list = friend_list;
		}

		public SendCPAllFriendsResponse(IDictionary dict) : base(dict)
		{
			// The lambda builds one FriendWithPersonInfo from one element by casting it to
			// IDictionary; an element that is not a dictionary makes that cast throw
			// InvalidCastException.
			friend_list = GetList(dict, "friend_list", (object o) => new FriendWithPersonInfo((IDictionary)o));
		}

		public override string ToString()
		{
			return "SendCPAllFriendsResponse(friend_list=" + friend_list + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"friend_list",
					SerializeList(friend_list)
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.WriteClassList(ms, friend_list);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			friend_list = PhotonSerializeUtil.ReadClassList<FriendWithPersonInfo>(ms);
		}
	}
}
