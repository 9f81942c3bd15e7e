using Peldaria;

namespace Jalvezo.Common
{
	/// <summary>
	/// The room owner as the lobby shows it: the person (id, name, rank) and the title character
	/// (character and job masters, job kind, level, rarity, pre-registration mark).
	/// </summary>
	public class MultiRoomOwner
	{
		public MultiRoomOwner(int personId, string name, int rank, int charaMasterId, int jobMasterId, JobKind jobKind, int charaLv, int rarity, bool preRegistration)
		{
			PersonId = personId;
			Name = name;
			Rank = rank;
			CharaMasterId = charaMasterId;
			JobMasterId = jobMasterId;
			JobKind = jobKind;
			CharaLv = charaLv;
			Rarity = rarity;
			PreRegistration = preRegistration;
		}

		public int PersonId { get; private set; }
		public string Name { get; private set; }
		public int Rank { get; private set; }
		public int CharaMasterId { get; private set; }
		public int JobMasterId { get; private set; }
		public JobKind JobKind { get; private set; }
		public int CharaLv { get; private set; }
		public int Rarity { get; private set; }
		public bool PreRegistration { get; private set; }
	}
}
