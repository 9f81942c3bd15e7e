using System.Collections.Generic;

namespace Jackpot.Network
{
	/// <summary>
	/// An API call without signature: POST of the parameters as a JSON object.
	/// MasterVersionKey names the body entry of the client's master version, which a retry drops
	/// (RetryRequestFactory); the server does not need it, so requests here do not send it.
	/// </summary>
	public class PwUnsignedRequest : HTTPRequest
	{
		public const string MasterVersionKey = "master_version";

		public PwUnsignedRequest(string url, Dictionary<string, object> parameters)
			: base(url, HTTPMethod.Post, HTTPRequestType.Text)
		{
			PwRequest.Prepare(this, parameters);
		}
	}

	/// <summary>
	/// What every API request of the game's server carries.
	/// </summary>
	internal static class PwRequest
	{
		public static void Prepare(HTTPRequest request, Dictionary<string, object> parameters)
		{
			request.SetHeader("Content-Type", "application/json");
			if (parameters != null)
			{
				foreach (var parameter in parameters)
				{
					request.AddBody(parameter.Key, parameter.Value);
				}
			}
		}
	}
}
