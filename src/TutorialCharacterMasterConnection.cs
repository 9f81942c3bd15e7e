/*
 * Returns the tutorial character row for a character master id; First throws when no row matches.
 */
using System.Linq;
using Peldaria;

public class TutorialCharacterMasterConnection : MasterConnection<TutorialCharacterMaster>
{
	public TutorialCharacterMasterConnection() : base()
	{
	}

	public TutorialCharacterMaster GetByCharaId(int charaMasterId)
	{
		return this.Load("character_m_id = " + charaMasterId).First();
	}
}
