/*
 * Reads ScenarioDictionaryMaster rows through the base class only.
 */
using Peldaria;

public class ScenarioDictionaryMasterConnection : MasterConnection<ScenarioDictionaryMaster>
{
	public ScenarioDictionaryMasterConnection() { }
}
