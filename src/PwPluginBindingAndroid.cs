/*
 * Android binding that forwards each call to a native Java object through AndroidJavaObject.
 * Before Initialize has created that object, every other method does nothing or returns an empty
 * string.
 */
using System;
using UnityEngine;

public class PwPluginBindingAndroid : PwPluginBindingBase
{
	private AndroidJavaObject pwClient;

	public override void Initialize(GameObject notifyObject)
	{
		base.Initialize(notifyObject);

		pwClient = new AndroidJavaObject("com.rennoto.puzlan.plugin.ClientPlugin");
		// This name matches the GameObject name that PwPluginObject.Instance assigns.
		pwClient.Call("Init", "PwPluginObject", Debug.isDebugBuild);
		pwClient.Call("InitParse");
	}

	public override string GetParseInstallationData()
	{
		if (pwClient == null) {
			return string.Empty;
		}
		return pwClient.Call<String>("GetParseInstallationData");
	}

	public override void UpdateParseColumn(ParseColumn column, bool value)
	{
		if (pwClient == null) {
			return;
		}
		// ParseColumnText turns the enum into its column name; the bool and string overloads reach
		// separate native methods.
		pwClient.Call("UpdateParseBoolColumn", ParseColumnText.ColumnName(column), value);
	}

	public override void UpdateParseColumn(ParseColumn column, string value)
	{
		if (pwClient == null) {
			return;
		}
		pwClient.Call("UpdateParseStringColumn", ParseColumnText.ColumnName(column), value);
	}

	public override void Destroy()
	{
		if (pwClient == null) {
			return;
		}

		pwClient.Call("Destroy");
	}
}
