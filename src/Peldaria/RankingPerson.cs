/*
 * Holds one ranking entry, made of a SimplePerson and two ints, and converts it to and from a
 * keyed dictionary and a binary MemoryStream. Serialize(ms) writes person, highscore and rank in
 * that order, and Deserialize reads them back in the same order, so the two methods must be
 * changed together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvezo.Common;

namespace Peldaria
{
	[Serializable]
	public class RankingPerson : IDLiteBase, IPhotonSerializable
	{
		public SimplePerson person;

		public int highscore;

		public int rank;

		public RankingPerson()
		{
		}

		public RankingPerson(SimplePerson person, int highscore, int rank)
		{
			this.person = person;
			this.highscore = highscore;
			this.rank = rank;
		}

		public RankingPerson(IDictionary dict)
		{
			// The person key must hold an IDictionary; any other object type makes this cast throw
			// InvalidCastException.
			person = new SimplePerson((IDictionary)GetItem(dict, "person"));
			highscore = ParseInt(GetItem(dict, "highscore"));
			rank = ParseInt(GetItem(dict, "rank"));
		}

		public override string ToString()
		{
			return "RankingPerson(person=" + person + ", highscore=" + highscore + ", rank=" + rank + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"person",
					person.Serialize()
				},
				{
					"highscore",
					highscore
				},
				{
					"rank",
					rank
				}
			};
		}

		public void Serialize(System.IO.MemoryStream ms)
		{
			PhotonSerializeUtil.Write(ms, person);
			PhotonSerializeUtil.Write(ms, highscore);
			PhotonSerializeUtil.Write(ms, rank);
		}

		public void Deserialize(System.IO.MemoryStream ms)
		{
			person = PhotonSerializeUtil.ReadClass<SimplePerson>(ms);
			highscore = PhotonSerializeUtil.ReadInt(ms);
			rank = PhotonSerializeUtil.ReadInt(ms);
		}
	}
}
