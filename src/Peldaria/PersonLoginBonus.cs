/*
 * Holds login bonus data: four int fields (day, round_id, total_day, achieved_at) and a list of
 * LoginBonusIncentiveMaster entries. The scalars are converted field by field, and the list is
 * handled element by element. The dictionary constructor wraps each element in a
 * LoginBonusIncentiveMaster, and Serialize() uses SerializeList. The binary methods handle the
 * list with WriteClassList and ReadClassList after the four ints.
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
	public class PersonLoginBonus : IDLiteBase,Jalvezo.Common.IPhotonSerializable
	{
		public int day;


		public int round_id;


		public int total_day;


		/// <summary>
		/// Held as an int in every form and read with ParseInt and ReadInt, unlike the long
		/// last_added_at in PersonAccessoryInterface.
		/// </summary>
		public int achieved_at;


		public List<LoginBonusIncentiveMaster> round_incentives;


		public PersonLoginBonus()
		{}

		public PersonLoginBonus(int day, int round_id, int total_day, int achieved_at, List<LoginBonusIncentiveMaster> round_incentives)
		{
			this.day = day;
			this.round_id = round_id;
			this.total_day = total_day;
			this.achieved_at = achieved_at;
			this.round_incentives = round_incentives;
		}

		public PersonLoginBonus(IDictionary dict)
		{
			day = ParseInt(GetItem(dict, "day"));
			round_id = ParseInt(GetItem(dict, "round_id"));
			total_day = ParseInt(GetItem(dict, "total_day"));
			achieved_at = ParseInt(GetItem(dict, "achieved_at"));
			round_incentives = GetList<LoginBonusIncentiveMaster>(dict, "round_incentives", o => new LoginBonusIncentiveMaster((IDictionary)o));
		}

		public override string ToString()
		{
			return "PersonLoginBonus(day=" + day + ", round_id=" + round_id + ", total_day=" + total_day + ", achieved_at=" + achieved_at + ", round_incentives=" + round_incentives + ")";
		}

		public override Dictionary<string,object> Serialize () {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["day"] = day;
			dict["round_id"] = round_id;
			dict["total_day"] = total_day;
			dict["achieved_at"] = achieved_at;
			dict["round_incentives"] = SerializeList(round_incentives);
			return dict;
		}

		/// <summary>
		/// The four ints come first and the class list last. Deserialize must read them in the same
		/// order, since nothing in these calls names the field being read.
		/// </summary>
		public void Serialize(MemoryStream ms)
		{
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.day);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.round_id);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.total_day);
			Jalvezo.Common.PhotonSerializeUtil.Write(ms, this.achieved_at);
			Jalvezo.Common.PhotonSerializeUtil.WriteClassList(ms, this.round_incentives);
		}

		public void Deserialize(MemoryStream ms)
		{
			this.day = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.round_id = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.total_day = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.achieved_at = Jalvezo.Common.PhotonSerializeUtil.ReadInt(ms);
			this.round_incentives = Jalvezo.Common.PhotonSerializeUtil.ReadClassList<LoginBonusIncentiveMaster>(ms);
		}
	}
}
