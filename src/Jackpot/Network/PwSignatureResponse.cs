using Jackpot.Accounts;

namespace Jackpot.Network
{
	/// <summary>
	/// The reply to a PwSignatureRequest; it must be signed with the session key and the
	/// request's id.
	/// </summary>
	public class PwSignatureResponse : SignatureResponse
	{
		public PwSignatureResponse(HTTPResponse response, RequestId requestId) : base(response)
		{
			var sessionKey = SessionKey.Resolve();
			VerifySignature(sessionKey == null ? null : sessionKey.ToBytes(), requestId);
		}
	}
}
