// Stand-in for the platform's native web view (the embedded browser the game shows pages in).
// It fetches nothing: it keeps what the game gives it (the page address, its visibility, its
// margins, the default headers, the scripts to run) and tells of each load at once, as a page
// that loaded. The host may post a message from the shown page (Front) with PostMessageFromPage.
using System;
using System.Collections.Generic;

namespace NativeWebView
{
	public class WebViewWindow
	{
		private static readonly List<WebViewWindow> open = new List<WebViewWindow>();

		/// <summary>The window shown on top: the newest visible one not closed, or null.</summary>
		public static WebViewWindow Front { get { return open.FindLast(w => w.Visible); } }

		private readonly List<string> history = new List<string>();
		private int position = -1;

		public bool Visible { get; set; }

		public bool ScaleToFit { get; set; }

		public int[] Margins { get; private set; }

		public Dictionary<string, string> DefaultHeaders { get; private set; }

		public List<string> EvaluatedScripts { get; private set; }

		public string CurrentUrl
		{
			get { return position < 0 ? null : history[position]; }
		}

		public bool CanGoBack { get { return position > 0; } }

		public bool CanGoForward { get { return position >= 0 && position < history.Count - 1; } }

		public bool IsClosed { get; private set; }

		public event Action<string> LoadStarted;
		public event Action<string> LoadFinished;
		public event Action<string> LoadFailed;
		public event Action<string> MessageReceived;

		public WebViewWindow()
		{
			Margins = new int[4];
			DefaultHeaders = new Dictionary<string, string>();
			EvaluatedScripts = new List<string>();
			open.Add(this);
		}

		public void Load(string url)
		{
			if (position < history.Count - 1)
			{
				history.RemoveRange(position + 1, history.Count - position - 1);
			}
			history.Add(url);
			position = history.Count - 1;
			Show(url);
		}

		public void Back()
		{
			if (CanGoBack)
			{
				position--;
				Show(history[position]);
			}
		}

		public void Forward()
		{
			if (CanGoForward)
			{
				position++;
				Show(history[position]);
			}
		}

		public void Reload()
		{
			if (position >= 0)
			{
				Show(history[position]);
			}
		}

		public void Refuse(string url)
		{
			Raise(LoadFailed, url);
		}

		public void Evaluate(string script)
		{
			EvaluatedScripts.Add(script);
		}

		public void SetMargins(int left, int top, int right, int bottom)
		{
			Margins = new[] { left, top, right, bottom };
		}

		public void SetDefaultHeaders(Dictionary<string, string> headers)
		{
			DefaultHeaders = new Dictionary<string, string>(headers ?? new Dictionary<string, string>());
		}

		public void ClearCache()
		{
		}

		/// <summary>What the page would send to the game (its message parameters).</summary>
		public void PostMessageFromPage(string parameters)
		{
			Raise(MessageReceived, parameters);
		}

		public void Close()
		{
			IsClosed = true;
			Visible = false;
			open.Remove(this);
		}

		private void Show(string url)
		{
			Raise(LoadStarted, url);
			Raise(LoadFinished, url);
		}

		private static void Raise(Action<string> handler, string value)
		{
			if (handler != null)
			{
				handler(value);
			}
		}
	}
}
