using System;
using System.Collections.Generic;
using Jackpot.Accounts;
using Peldaria;

namespace Jackpot.Network
{
	/// <summary>
	/// Base of the replies to signed requests. The reply is first read as every API reply
	/// (PwUnsignedResponse: server symbol, JSON, timestamp, error_code); the subclasses then check
	/// the reply's signature and read their keys. A check that fails makes the reply a failure.
	/// </summary>
	public abstract class SignatureResponse
	{
		private const string SignatureHeader = "X-SIGNATURE";

		private static readonly ILogger logger = Logger.Get<SignatureResponse>();

		protected SignatureResponse(HTTPResponse response)
		{
			Response = response;
			var reply = new PwUnsignedResponse(response);
			IsSuccess = reply.IsSuccess;
			AppErrorCode = reply.AppErrorCode;
			Data = reply.Data;
		}

		protected HTTPResponse Response { get; private set; }

		public bool IsSuccess { get; private set; }

		public bool IsFailure { get { return !IsSuccess; } }

		public ErrorCode AppErrorCode { get; private set; }

		public Dictionary<string, object> Data { get; private set; }

		protected void Fail(ErrorCode code, string reason)
		{
			logger.Error(reason);
			IsSuccess = false;
			AppErrorCode = code;
		}

		/// <summary>
		/// Whether the reply's X-SIGNATURE is HMAC-SHA256(key, request id + "\n" + body); a
		/// successful reply without it fails with INVALID_SIGNATURE.
		/// </summary>
		protected void VerifySignature(byte[] key, RequestId requestId)
		{
			if (IsFailure)
			{
				return;
			}
			string signature = Response.GetHeader(SignatureHeader, null);
			string expected = key == null || requestId == null
				? null
				: RequestSignature.Hmac(key, requestId + "\n" + Response.Text);
			if (signature == null || expected == null || !string.Equals(signature, expected, StringComparison.OrdinalIgnoreCase))
			{
				Fail(ErrorCode.INVALID_SIGNATURE, "response signature mismatch");
			}
		}

		/// <summary>
		/// The value under name in the reply, unmasked with the request's random string; null (and
		/// the reply a failure) when it is missing or unreadable.
		/// </summary>
		protected string ReadMasked(string name, string randomString)
		{
			if (IsFailure)
			{
				return null;
			}
			object masked;
			string value = Data.TryGetValue(name, out masked) ? Accounts.MaskData.Unmask(randomString, masked as string) : null;
			if (value == null)
			{
				Fail(ErrorCode.INVALID_TOKEN, name + " missing or unreadable");
			}
			return value;
		}
	}
}
