/*
 * Two maintenance screen actions: UpdateCheck requests the master version without signing and, on
 * its success delegate, loads the Intro scene; GoToOfficialSite opens a fixed web page.
 */
using UnityEngine;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;

public class MaintenanceCommand
{
	public MaintenanceCommand ()
	{
	}

	public void UpdateCheck ()
	{
		ApiRequest.CallUnsigned<GetMasterVersionResponse> (
			null, 
			delegate(Dictionary<string, object> dict) {
			SceneManager.GotoScene (
			SceneName.Intro, 
			null, 
			false);
		}, 
			null,
			null);
	}

	public void GoToOfficialSite ()
	{
		Application.OpenURL("https://www.official-site.example/");
	}

}
