/*
 * Wraps a native web view window, forwards its load and message events to one receiver, and
 * refuses addresses outside Config's allowed list. Display, navigation and script calls pass
 * straight to the window.
 */
using System;
using System.Collections.Generic;
using NativeWebView;

namespace Jackpot.Web
{
	/// <summary>
	/// The web view the game shows pages in, over the platform's native web view. Its receiver
	/// hears of each load and of the pages' messages; a page outside Config's allowed addresses
	/// is not loaded (its load fails).
	/// </summary>
	public class WebView : IWebView
	{
		private readonly WebViewWindow window = new WebViewWindow();
		private IWebViewMessageReceiver receiver;

		public bool Visible
		{
			get { return window.Visible; }
			set { window.Visible = value; }
		}

		public bool ScaleToFit
		{
			get { return window.ScaleToFit; }
			set { window.ScaleToFit = value; }
		}

		public bool CanGoBack { get { return window.CanGoBack; } }

		public bool CanGoForward { get { return window.CanGoForward; } }

		/// <summary>
		/// Window events are attached only while no receiver is set, so a later Initialize swaps
		/// the receiver without attaching the events again.
		/// </summary>
		public void Initialize(IWebViewMessageReceiver receiver)
		{
			if (this.receiver == null)
			{
				window.LoadStarted += url => Tell(r => r.HandleStartLoad(url));
				window.LoadFinished += url => Tell(r => r.HandleSuccessLoad(url));
				window.LoadFailed += url => Tell(r => r.HandleFailureLoad(url));
				window.MessageReceived += parameters => Tell(r => r.HandleReceiveMessage(parameters));
			}
			this.receiver = receiver;
		}

		[Obsolete("This method was deprecated." + "Use Initialize() or nitialize(IWebViewMessageReceiver).")]
		public void Initialize(IWebViewMessageReceiver receiver, bool isCache)
		{
			// The cache flag is ignored.
			Initialize(receiver);
		}

		public void LoadUrl(string url)
		{
			// A URL is allowed when it starts with an added address, ignoring case; a refused URL
			// goes to the window's Refuse instead of Load.
			if (!Config.IsAllowed(url))
			{
				window.Refuse(url);
				return;
			}
			window.Load(url);
		}

		public void GoBack()
		{
			window.Back();
		}

		public void GoForward()
		{
			window.Forward();
		}

		public void Reload()
		{
			window.Reload();
		}

		public void EvaluateJs(string js)
		{
			window.Evaluate(js);
		}

		public void SetMargins(int left, int top, int right, int bottom)
		{
			window.SetMargins(left, top, right, bottom);
		}

		public void SetDefaultHeaders(Dictionary<string, string> headers)
		{
			window.SetDefaultHeaders(headers);
		}

		[Obsolete("It is out of guarantee ")]
		public void ClearCache()
		{
			window.ClearCache();
		}

		public void Dispose()
		{
			window.Close();
			// Cleared so that any late window events are dropped by Tell.
			receiver = null;
		}

		private void Tell(Action<IWebViewMessageReceiver> action)
		{
			// Events that arrive with no receiver set are dropped.
			if (receiver != null)
			{
				action(receiver);
			}
		}
	}
}
