/*
 * Carries a list of SimplePerson entries. The dictionary constructor chains to base(dict) and
 * builds each entry from its own dictionary, and Serialize() stores them through SerializeList.
 * The binary form is one class list written with WriteClassList and read with ReadClassList.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using Jalvezo.Common;



using UO = UnityEngine.Object;

// 簡易情報の人物情報集合取得APIのレスポンス
namespace Peldaria
{
	[System.Serializable]
	public class PersonGetSimpleProfileResponse : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public List<SimplePerson> persons;


		public PersonGetSimpleProfileResponse()
		{}

		public PersonGetSimpleProfileResponse(List<SimplePerson> persons)
		{
			this.persons = persons;
		}

		public PersonGetSimpleProfileResponse(IDictionary dict):base (dict)
		{
			persons = GetList<SimplePerson>(dict, "persons", o => new SimplePerson((IDictionary)o));
		}

		public override string ToString()
		{
			// List<T> does not override ToString, so this prints the list's type name rather than
			// the entries it holds.
			return "PersonGetSimpleProfileResponse(persons=" + persons + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["persons"] = SerializeList(persons);
			return dict;
		}

		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, this.persons);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.persons = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<SimplePerson>(ms);
		}
	}
}
