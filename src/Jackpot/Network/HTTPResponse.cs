using System;
using System.Collections.Generic;
using System.Text;

namespace Jackpot.Network
{
	/// <summary>
	/// What came back for an HTTPRequest: the status, the headers (names compared without case),
	/// the body, and ErrorText when the request failed (transport error or an error status).
	/// A request that timed out has neither a status nor error text.
	/// </summary>
	public class HTTPResponse
	{
		private string text;

		public HTTPResponse(HTTPStatus status, Dictionary<string, string> headers, byte[] bytes, string errorText)
		{
			Status = status;
			Headers = new Dictionary<string, string>(headers ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
			Bytes = bytes ?? new byte[0];
			ErrorText = errorText;
		}

		public HTTPStatus Status { get; private set; }

		public Dictionary<string, string> Headers { get; private set; }

		public byte[] Bytes { get; private set; }

		/// <summary>
		/// The body as UTF-8 text.
		/// </summary>
		public string Text
		{
			get
			{
				if (text == null)
				{
					text = Encoding.UTF8.GetString(Bytes);
				}
				return text;
			}
		}

		public string ErrorText { get; private set; }

		public bool HasErrorText
		{
			get { return !string.IsNullOrEmpty(ErrorText); }
		}

		public string GetHeader(string name, string defaultValue)
		{
			string value;
			return Headers.TryGetValue(name, out value) ? value : defaultValue;
		}
	}
}
