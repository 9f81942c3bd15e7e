/*
 * Parses an unsigned API response. The constructor sets IsSuccess from ProcessResponse, then
 * writes the server symbol header into Data. ProcessResponse refreshes the cached server symbol,
 * then checks for transport errors, deserializes the JSON, sets server time and reads error_code.
 * Success needs all of these steps to pass and the code to equal SUCCESS. Each failure logs and
 * returns false, which can leave Data null.
 */
namespace Jackpot.Network
{
	using System.Collections.Generic;

	using Peldaria;

	/// <summary>
	/// PazWonのAPIレスポンス
	/// </summary>
	public class PwUnsignedResponse
	{
		public PwUnsignedResponse(HTTPResponse response)
		{
			IsSuccess = ProcessResponse(response);
			GetHeader(response);
		}

		private static readonly string TimeStampKey = "timestamp";
		private static readonly string ErrorCodeKey = "error_code";

		private static readonly ILogger logger = Logger.Get<SignatureResponse>();

		/// <summary>
		/// 通信成否
		/// </summary>
		public bool IsSuccess { get; protected set; }

		/// <summary>
		/// 通信成否否定
		/// </summary>
		public bool IsFailure { get { return !IsSuccess; } }

		/// <summary>
		/// レスポンスのエラーコード
		/// </summary>
		public ErrorCode AppErrorCode { get; private set; }

		/// <summary>
		/// レスポンスのJSONデータ
		/// </summary>
		public Dictionary<string, object> Data { get; private set; }

		public string XSymbol { get; private set; }

		/// <summary>
		/// HTTP通信レスポンスをパースして自身にセットする
		/// </summary>
		/// <returns>成否</returns>
		private bool ProcessResponse(HTTPResponse response)
		{
			// Cache更新
			if (ApplicationCache.Instance.ContainsKey(APIConfig.SvSymbolCacheKey))
			{
				// The old symbol is cleared first, so a response without the header leaves none
				// cached.
				ApplicationCache.Instance.Remove(APIConfig.SvSymbolCacheKey);
			}

			// Cache Update
			if (!response.Headers.ContainsKey(APIConfig.XSvSymbol))
			{
				logger.Error("server symbol haader not found");
				return false;
			}

			ApplicationCache.Instance.Set(APIConfig.SvSymbolCacheKey, response.Headers[APIConfig.XSvSymbol]);
			
			// 通信エラー
			if (response.HasErrorText) {
				logger.Error ("Connection Error: {0}", response.ErrorText);
				return false;
			}

			Data = MiniJSON.Json.Deserialize(response.Text) as Dictionary<string, object>;

			if(Data == null)
			{
				logger.Error("json deserialize failure");
				return false;
			}

			// Server time is updated before the error code is checked, so a failing error code
			// still moves the clock.
			DateUtil.ServerTime = (long)Data[TimeStampKey];

			// レスポンスのエラー確認
			if(!Data.ContainsKey(ErrorCodeKey))
			{
				logger.Error("error_code not found in the response");
				return false;
			}

			// エラーコードを型変換できるかを検証
			long? code = Data[ErrorCodeKey] as long?;
			if(code == null)
			{
				logger.Error("could not parse error_code");
				return false;
			}
			AppErrorCode = (ErrorCode)code.Value;
			if (AppErrorCode != ErrorCode.SUCCESS)
			{
				// AppErrorCode stays set, so callers can still read the code when the call fails.
				return false;
			}

			return true;
		}

		private void GetHeader(HTTPResponse response)
		{
			if (Data == null)
			{
				return;
			}
			// Skipped when parsing failed. A missing header is stored as an empty string.
			Data["XSymbol"] = response.GetHeader("X-SV-SYMBOL", string.Empty) ?? string.Empty;
		}
	}
}
