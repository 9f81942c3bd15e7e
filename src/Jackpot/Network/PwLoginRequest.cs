using System.Collections.Generic;
using Jackpot.Accounts;

namespace Jackpot.Network
{
	/// <summary>
	/// Logs the stored account in: signed with its common key, with its auth count, and a new
	/// random string masked with the server's public key; the server sends the session key masked
	/// with that random string (PwLoginResponse).
	/// </summary>
	public class PwLoginRequest : HTTPRequest
	{
		public PwLoginRequest()
			: base(ApiDictHelper.GetAccountLoginPath(), HTTPMethod.Post, HTTPRequestType.Text)
		{
			RequestId = new RequestId();
			SetAttribute(PwHeaders.RandomStringAttribute, Accounts.RandomString.Create(32));
			PwRequest.Prepare(this, null);
		}

		public RequestId RequestId { get; private set; }

		public string RandomString
		{
			get { return (string)GetAttribute(PwHeaders.RandomStringAttribute); }
		}

		protected override void OnBeforeSend()
		{
			var commonKey = CommonKey.Resolve();
			SetHeader(PwHeaders.UserId, commonKey == null ? string.Empty : commonKey.UserId.ToString());
			SetHeader(PwHeaders.RequestId, RequestId.ToString());
			SetHeader(PwHeaders.AuthCount, AuthCount.Resolve().ToString());
			SetHeader(PwHeaders.MaskData, Accounts.MaskData.Create(APIConfig.rsaPublicKey, RandomString).ToString());
			if (commonKey != null)
			{
				SetHeader(PwHeaders.Signature, RequestSignature.Create(commonKey, Uri.ToString(), RequestId, GetBodyText()).ToString());
			}
		}
	}
}
