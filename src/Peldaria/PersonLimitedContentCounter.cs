/*
 * Records one counter tied to a shop content master id, holding last_reset_date, shop_content_m_id
 * and amount. All three are ints in every form. The binary form is simply the three values in
 * declaration order, so the reader must keep that order to put each number in the right field.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using Jalvezo.Common;



using UO = UnityEngine.Object;

namespace Peldaria
{
	[System.Serializable]
	public class PersonLimitedContentCounter : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		/// <summary>
		/// An int rather than a long, unlike last_login_at in OtherPerson, so any value stored here
		/// must fit in 32 bits.
		/// </summary>
		public int last_reset_date;


		public int shop_content_m_id;


		public int amount;


		public PersonLimitedContentCounter()
		{}

		public PersonLimitedContentCounter(int last_reset_date, int shop_content_m_id, int amount)
		{
			this.last_reset_date = last_reset_date;
			this.shop_content_m_id = shop_content_m_id;
			this.amount = amount;
		}

		public PersonLimitedContentCounter(IDictionary dict)
		{
			last_reset_date = ParseInt(GetItem(dict, "last_reset_date"));
			shop_content_m_id = ParseInt(GetItem(dict, "shop_content_m_id"));
			amount = ParseInt(GetItem(dict, "amount"));
		}

		public override string ToString()
		{
			return "PersonLimitedContentCounter(last_reset_date=" + last_reset_date + ", shop_content_m_id=" + shop_content_m_id + ", amount=" + amount + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["last_reset_date"] = last_reset_date;
			dict["shop_content_m_id"] = shop_content_m_id;
			dict["amount"] = amount;
			return dict;
		}

		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.last_reset_date);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.shop_content_m_id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.amount);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.last_reset_date = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.shop_content_m_id = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.amount = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
