/*
 * Loads the tutorial dialog rows whose type column equals the enum's integer value.
 */
using System.Collections.Generic;
using Peldaria;

public class TutorialDialogMasterConnection : MasterConnection<TutorialDialogMaster>
{
	public TutorialDialogMasterConnection() : base()
	{
	}

	public IEnumerable<TutorialDialogMaster> GetByType(TutorialType type) 
	{
		return this.Load("type = " + (int)type);
	}
}
