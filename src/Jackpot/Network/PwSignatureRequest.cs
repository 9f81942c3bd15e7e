using System.Collections.Generic;
using Jackpot.Accounts;

namespace Jackpot.Network
{
	/// <summary>
	/// An API call signed with the session key: X-USER-ID, X-REQUEST-ID and X-SIGNATURE
	/// (RequestSignature over the URL's path, the request id and the body).
	/// The server signs its reply with the same request id (PwSignatureResponse checks it).
	/// </summary>
	public class PwSignatureRequest : HTTPRequest
	{
		public const string MasterVersionKey = PwUnsignedRequest.MasterVersionKey;

		public PwSignatureRequest(string url, Dictionary<string, object> parameters)
			: base(url, HTTPMethod.Post, HTTPRequestType.Text)
		{
			RequestId = new RequestId();
			PwRequest.Prepare(this, parameters);
		}

		public RequestId RequestId { get; private set; }

		protected override void OnBeforeSend()
		{
			var commonKey = CommonKey.Resolve();
			var sessionKey = SessionKey.Resolve();
			SetHeader(PwHeaders.UserId, commonKey == null ? string.Empty : commonKey.UserId.ToString());
			SetHeader(PwHeaders.RequestId, RequestId.ToString());
			if (sessionKey != null)
			{
				SetHeader(PwHeaders.Signature, RequestSignature.Create(sessionKey, Uri.ToString(), RequestId, GetBodyText()).ToString());
			}
		}
	}

	internal static class PwHeaders
	{
		public const string UserId = "X-USER-ID";
		public const string RequestId = "X-REQUEST-ID";
		public const string Signature = "X-SIGNATURE";
		public const string AuthCount = "X-AUTH-COUNT";
		public const string MaskData = "X-MASK-DATA";
		public const string RandomStringAttribute = "_random_string";
	}
}
