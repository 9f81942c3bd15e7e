/*
 * Carries another player's full profile together with a friend status. The dictionary constructor
 * builds the OtherPerson from the nested "person" dictionary and reads friend_status as an int,
 * and Serialize() reverses both. The binary form writes the person record followed by the enum.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using Jalvezo.Common;



using UO = UnityEngine.Object;

// 人物詳細情報取得APIのレスポンス
namespace Peldaria
{
	[System.Serializable]
	public class PersonGetProfileResponse : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public OtherPerson person;


		public FriendStatus friend_status;


		public PersonGetProfileResponse()
		{}

		public PersonGetProfileResponse(OtherPerson person, FriendStatus friend_status)
		{
			this.person = person;
			this.friend_status = friend_status;
		}

		public PersonGetProfileResponse(IDictionary dict):base (dict)
		{
			person = new OtherPerson((IDictionary)GetItem(dict, "person"));
			// Casting an int to an enum does no range check, so a number with no matching
			// FriendStatus member is kept rather than rejected.
			friend_status = (FriendStatus)ParseInt(GetItem(dict, "friend_status"));
		}

		public override string ToString()
		{
			return "PersonGetProfileResponse(person=" + person + ", friend_status=" + friend_status + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			// person must be non-null here, since its Serialize() is called directly.
			dict["person"] = person.Serialize();
			dict["friend_status"] = (int)friend_status;
			return dict;
		}

		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.person);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.friend_status);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.person = Jalvezo.Common.PhotonSerializeUtil.ReadClass<OtherPerson>(ms);
			this.friend_status = Jalvezo.Common.PhotonSerializeUtil.ReadEnum<FriendStatus>(ms);
		}
	}
}
