/*
 * Persistent singleton that owns the platform plugin binding. Instance creates it on a GameObject
 * kept across scene loads, and Initialize picks and initializes the binding once.
 * Remote-notification messages are forwarded to ReceivedRemoteNotificationCallback when one is
 * set.
 */
using System;
using UnityEngine;

public class PwPluginObject : MonoBehaviour
{
	private static PwPluginObject instance;

	public bool IsInitialized { get; private set; }

	public PwPluginBindingBase Binding { get; private set; }

	public static PwPluginObject Instance
	{
		get {
			if (instance == null) {
				var parent = new GameObject();
				parent.name = "PwPluginObject";
				DontDestroyOnLoad( parent );
				instance = parent.AddComponent<PwPluginObject>();
			}
			return instance;
		}
	}

	public Action<string> ReceivedRemoteNotificationCallback { get; set; }

	public void Initialize()
	{
		if (IsInitialized) {
			return;
		}

		if (Binding == null) {
			// The Android binding is used on an Android device unless a binding was set beforehand; elsewhere the base binding is used.
			Binding = Application.platform == RuntimePlatform.Android ? (PwPluginBindingBase)new PwPluginBindingAndroid() : new PwPluginBindingBase();
		}
		
		// This GameObject becomes the notify object, and the device id column is written only
		// after the binding has been initialized.
		Binding.Initialize(this.gameObject);
		Binding.UpdateParseColumn(ParseColumn.deviceId, Jalvezo.Common.User.Instance.DeviceId.Value);
		
		// Set last, so later calls return early only after a complete run.
		IsInitialized = true;
	}

	private void OnReceivedRemoteNotification(string appState)
	{
		if (ReceivedRemoteNotificationCallback == null) {
			return;
		}

		ReceivedRemoteNotificationCallback(appState);
	}

	private void Awake()
	{
		IsInitialized = false;
	}

	private void OnDestroy()
	{
		Binding.Destroy();
	}
}
