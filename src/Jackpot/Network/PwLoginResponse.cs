using Jackpot.Accounts;

namespace Jackpot.Network
{
	/// <summary>
	/// The reply to a login: signed with the common key and the request's id; it gives the
	/// session key ("session_key", masked with the request's random string) and the account's
	/// data.
	/// </summary>
	public class PwLoginResponse : SignatureResponse
	{
		private const string SessionKeyKey = "session_key";

		public PwLoginResponse(HTTPResponse response, string randomString, RequestId requestId) : base(response)
		{
			var commonKey = CommonKey.Resolve();
			VerifySignature(commonKey == null ? null : commonKey.ToBytes(), requestId);
			string key = ReadMasked(SessionKeyKey, randomString);
			if (key != null)
			{
				SessionKey = new SessionKey(key);
			}
		}

		public SessionKey SessionKey { get; private set; }
	}
}
