using System;
using System.Security.Cryptography;
using System.Text;

namespace Jackpot.Accounts
{
	/// <summary>
	/// The signature of a request: HMAC-SHA256 with a key (the session key, or the common key for
	/// login) over "path-and-query\nrequest id\nbody", as lowercase hex. The server checks it.
	/// </summary>
	public class RequestSignature
	{
		private readonly string value;

		private RequestSignature(string value)
		{
			this.value = value;
		}

		public static RequestSignature Create(SessionKey key, string url, RequestId requestId, string body)
		{
			return Create(key.ToBytes(), url, requestId, body);
		}

		public static RequestSignature Create(CommonKey key, string url, RequestId requestId, string body)
		{
			return Create(key.ToBytes(), url, requestId, body);
		}

		public static RequestSignature Create(byte[] key, string url, RequestId requestId, string body)
		{
			string pathAndQuery = new Uri(url).PathAndQuery;
			return new RequestSignature(Hmac(key, pathAndQuery + "\n" + requestId + "\n" + (body ?? string.Empty)));
		}

		/// <summary>
		/// HMAC-SHA256 of the UTF-8 text with key, as lowercase hex.
		/// </summary>
		public static string Hmac(byte[] key, string text)
		{
			using (var hmac = new HMACSHA256(key))
			{
				var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(text));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public override string ToString()
		{
			return value;
		}
	}
}
