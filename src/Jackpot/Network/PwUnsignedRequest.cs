using System.Collections.Generic;

namespace Jackpot.Network
{
	/// <summary>
	/// An API call without signature: POST of the parameters as a JSON object, plus the client's
	/// master version.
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
					if (parameter.Key != PwUnsignedRequest.MasterVersionKey)
					{
						request.AddBody(parameter.Key, parameter.Value);
					}
				}
			}
			// The master version the client holds (none before the client database is read).
			object masterVersion = Jalvezo.Common.User.Instance.MasterVersion;
			if (masterVersion != null && !masterVersion.Equals(0) && !masterVersion.Equals(string.Empty))
			{
				request.AddBody(PwUnsignedRequest.MasterVersionKey, masterVersion);
			}
		}
	}
}
