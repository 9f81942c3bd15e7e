using System.Collections.Generic;
using Jackpot.Accounts;

namespace Jackpot.Network
{
	/// <summary>
	/// Makes a new account under a user name. It sends a new random string masked with the
	/// server's public key (X-MASK-DATA) and signs with that random string; the server sends the
	/// new common key masked with it (PwCreateAccountResponse).
	/// </summary>
	public class PwCreateAccountRequest : HTTPRequest
	{
		public const string KeyName = "name";

		public PwCreateAccountRequest(string userName)
			: base(ApiDictHelper.GetCreateAccountPath(), HTTPMethod.Post, HTTPRequestType.Text)
		{
			RequestId = new RequestId();
			SetAttribute(PwHeaders.RandomStringAttribute, Accounts.RandomString.Create(32));
			PwRequest.Prepare(this, new Dictionary<string, object> { { KeyName, userName } });
		}

		public RequestId RequestId { get; private set; }

		public string RandomString
		{
			get { return (string)GetAttribute(PwHeaders.RandomStringAttribute); }
		}

		protected override void OnBeforeSend()
		{
			SetHeader(PwHeaders.RequestId, RequestId.ToString());
			SetHeader(PwHeaders.MaskData, Accounts.MaskData.Create(APIConfig.rsaPublicKey, RandomString).ToString());
			var key = System.Text.Encoding.UTF8.GetBytes(RandomString);
			SetHeader(PwHeaders.Signature, RequestSignature.Create(key, Uri.ToString(), RequestId, GetBodyText()).ToString());
		}
	}
}
