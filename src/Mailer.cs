using System;
using UnityEngine;

/// <summary>Opens the device's mail app with a new message (a mailto: link).</summary>
public static class Mailer
{
	public static void Open(string address, string subject, string body)
	{
		string url = "mailto:" + address
			+ "?subject=" + Uri.EscapeDataString(subject ?? string.Empty)
			+ "&body=" + Uri.EscapeDataString(body ?? string.Empty);
		Application.OpenURL(url);
	}
}
