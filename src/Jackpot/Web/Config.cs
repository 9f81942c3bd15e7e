using System;
using System.Collections.Generic;

namespace Jackpot.Web
{
	/// <summary>
	/// The addresses web views may open: a page whose URL starts with an allowed address loads,
	/// any other is refused (its load fails).
	/// </summary>
	public static class Config
	{
		private static readonly List<string> allowingUrls = new List<string>();

		public static void AddAllowingUrl(string url, params string[] urls)
		{
			Add(url);
			if (urls != null)
			{
				foreach (var other in urls)
				{
					Add(other);
				}
			}
		}

		public static bool IsAllowed(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}
			lock (allowingUrls)
			{
				return allowingUrls.Exists(allowed => url.StartsWith(allowed, StringComparison.OrdinalIgnoreCase));
			}
		}

		private static void Add(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return;
			}
			lock (allowingUrls)
			{
				if (!allowingUrls.Contains(url))
				{
					allowingUrls.Add(url);
				}
			}
		}
	}

	/// <summary>A page load of a web view (its start, success or failure).</summary>
	public class WebEventArgs : EventArgs
	{
		public WebEventArgs(string url)
		{
			Url = url;
		}

		public string Url { get; private set; }
	}

	/// <summary>A message a page sent to the game.</summary>
	public class MessageEventArgs : EventArgs
	{
		public MessageEventArgs(string message)
		{
			Message = message;
		}

		public string Message { get; private set; }
	}
}
