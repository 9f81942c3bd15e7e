/*
 * Holds a language setting and an information push flag. In the dictionary forms the language
 * travels as its int value and the flag as a bool. In the binary form the language is written as
 * an enum and read back with ReadEnum<LanguageCode>, followed by one bool.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using Jalvezo.Common;



using UO = UnityEngine.Object;

// 人物設定取得APIのレスポンス
namespace Peldaria
{
	[System.Serializable]
	public class PersonGetSettingResponse : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public LanguageCode language;


		public bool push_enable_information;


		public PersonGetSettingResponse()
		{}

		public PersonGetSettingResponse(LanguageCode language, bool push_enable_information)
		{
			this.language = language;
			// お知らせを通知するプッシュサービスを受け付けるか
			this.push_enable_information = push_enable_information;
		}

		public PersonGetSettingResponse(IDictionary dict):base (dict)
		{
			// As with any enum cast from int, a number with no matching LanguageCode member is
			// kept as is, not rejected.
			language = (LanguageCode)ParseInt(GetItem(dict, "language"));
			push_enable_information = ParseBool(GetItem(dict, "push_enable_information"));
		}

		public override string ToString()
		{
			return "PersonGetSettingResponse(language=" + language + ", push_enable_information=" + push_enable_information + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["language"] = (int)language;
			dict["push_enable_information"] = push_enable_information;
			return dict;
		}

		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.language);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.push_enable_information);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.language = Jalvezo.Common.PhotonSerializeUtil.ReadEnum<LanguageCode>(ms);
			this.push_enable_information = Jalvezo.Common.PhotonSerializeUtil.ReadBool(ms);
		}
	}
}
