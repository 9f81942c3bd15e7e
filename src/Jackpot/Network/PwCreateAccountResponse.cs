using System;
using Jackpot.Accounts;
using Peldaria;

namespace Jackpot.Network
{
	/// <summary>
	/// The reply that gives an account: its user id ("user_id") and its common key
	/// ("common_key", masked with the request's random string).
	/// </summary>
	public class PwCreateAccountResponse : SignatureResponse
	{
		private const string UserIdKey = "user_id";
		private const string CommonKeyKey = "common_key";

		public PwCreateAccountResponse(HTTPResponse response, string randomString) : base(response)
		{
			if (IsFailure)
			{
				return;
			}
			object userId;
			if (!Data.TryGetValue(UserIdKey, out userId) || !(userId is long))
			{
				Fail(ErrorCode.PERSON_ID_NOT_FOUND, "user_id missing");
				return;
			}
			UserId = Convert.ToInt32(userId);
			string key = ReadMasked(CommonKeyKey, randomString);
			if (key != null)
			{
				CommonKey = new CommonKey(UserId, key);
			}
		}

		public int UserId { get; private set; }

		public CommonKey CommonKey { get; private set; }
	}
}
