/*
 * Loads the tutorial screen rows whose phase column equals the given phase's integer value.
 */
using System.Collections.Generic;
using Peldaria;

public class TutorialScreenMasterConnection : MasterConnection<TutorialScreenMaster>
{
	public TutorialScreenMasterConnection() : base()
	{
	}

	public IEnumerable<TutorialScreenMaster> GetByPhase(TutorialScreenPhase phase)
    {
        return this.Load("phase = " + (int)phase);
    }
}
