/*
 * Default plugin binding with no native side. It only remembers the notify object, returns an
 * empty string for installation data and ignores every other call, and PwPluginObject uses it off
 * Android.
 */
using UnityEngine;

public class PwPluginBindingBase
{
	protected GameObject notifyObject;

	public virtual void Initialize(GameObject notifyObject)
	{
		this.notifyObject = notifyObject;
	}

	public virtual string GetParseInstallationData()
	{
		return string.Empty;
	}

	public virtual void UpdateParseColumn(ParseColumn column, bool value)
	{

	}

	public virtual void UpdateParseColumn(ParseColumn column, string value)
	{

	}

	public virtual void OnReceivedRemoteNotification(string appState)
	{

	}

	public virtual void Destroy()
	{
		
	}
}
