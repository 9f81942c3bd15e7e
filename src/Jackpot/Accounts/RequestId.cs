using System;

namespace Jackpot.Accounts
{
	/// <summary>
	/// A new id for each request (32 lowercase hex digits); the server signs its reply with it.
	/// </summary>
	public class RequestId
	{
		private readonly string value;

		public RequestId()
		{
			value = Guid.NewGuid().ToString("N");
		}

		public override string ToString()
		{
			return value;
		}
	}
}
