using System;
using System.Collections.Generic;
using Jackpot.Web;
using UnityEngine;

/// <summary>
/// A web view placed in a screen (the refund page, the web view popup): holds a Jackpot web view,
/// shows it with the object and passes its loads and the pages' messages on as events.
/// </summary>
public class CustomUIWebView : MonoBehaviour, IWebViewMessageReceiver
{
	private WebView webView;

	public event EventHandler<WebEventArgs> OnStartLoad;
	public event EventHandler<WebEventArgs> OnSuccessLoad;
	public event EventHandler<WebEventArgs> OnFailureLoad;
	public event EventHandler<MessageEventArgs> OnReceiveMessage;

	public string ReceiverName { get { return gameObject.name; } }

	/// <summary>Whether the page is shown; set before Initialize it is kept for the view made there.</summary>
	public bool Visible
	{
		get { return webView != null && webView.Visible; }
		set
		{
			if (webView == null)
			{
				webView = new WebView();
			}
			webView.Visible = value;
		}
	}

	/// <summary>Creates the web view (once) and makes this object its receiver.</summary>
	public void Initialize()
	{
		if (webView == null)
		{
			webView = new WebView();
		}
		webView.Initialize(this);
	}

	public void SetDefaultHeaders(Dictionary<string, string> headers)
	{
		webView.SetDefaultHeaders(headers);
	}

	public void LoadUrl(string url)
	{
		webView.LoadUrl(url);
	}

	public void HandleStartLoad(string url)
	{
		Raise(OnStartLoad, new WebEventArgs(url));
	}

	public void HandleSuccessLoad(string url)
	{
		Raise(OnSuccessLoad, new WebEventArgs(url));
	}

	public void HandleFailureLoad(string url)
	{
		Raise(OnFailureLoad, new WebEventArgs(url));
	}

	public void HandleReceiveMessage(string parameters)
	{
		var handler = OnReceiveMessage;
		if (handler != null)
		{
			handler(this, new MessageEventArgs(parameters));
		}
	}

	private void Raise(EventHandler<WebEventArgs> handler, WebEventArgs args)
	{
		if (handler != null)
		{
			handler(this, args);
		}
	}

	private void OnDestroy()
	{
		if (webView != null)
		{
			webView.Dispose();
		}
	}
}
