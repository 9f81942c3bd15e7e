/*
 * Declares an embedded web view that can be shown, scaled, navigated, given margins, default
 * headers and JavaScript, and that reports back to the IWebViewMessageReceiver given to
 * Initialize.
 */
using System;
using System.Collections.Generic;

namespace Jackpot.Web
{
	public interface IWebView : IDisposable {

		bool Visible { get; set; }
		bool ScaleToFit { get; set; }
		bool CanGoBack { get; }
		bool CanGoForward { get; }

		void Initialize(IWebViewMessageReceiver receiver);

		[Obsolete("This method was deprecated." + "Use Initialize() or nitialize(IWebViewMessageReceiver).")]
		void Initialize(IWebViewMessageReceiver receiver, bool isCache);

		void LoadUrl (string url);

		void GoBack ();

		void GoForward ();

		void Reload ();

		void EvaluateJs (string js);

		void SetMargins (int left, int top, int right, int bottom);

		void SetDefaultHeaders (Dictionary <string,string> headers);

		/// <summary>
		/// Marked obsolete, so calls still build but are flagged.
		/// </summary>
		[Obsolete("It is out of guarantee ")]
		void ClearCache();
	}
}
