/*
 * Carries the details of a failed API call for the shared error view model. It holds either a
 * transport error state or an application error code with its response data.
 */
using System.Collections.Generic;
using Jackpot.Network;
using Peldaria;

public class ApiErrorMessage {

	/// <summary>
	/// Transport failure: ErrorCode and Data stay at their defaults, and only WWWError is
	/// meaningful.
	/// </summary>
	public ApiErrorMessage(HTTPRequest request, WWWErrorState wwwError)
	{
		Request = request;
		WWWError = wwwError;
		IsWwwError = true;
	}

	/// <summary>
	/// The four response overloads copy the same two members and differ only in the response type
	/// they accept.
	/// </summary>
	public ApiErrorMessage(HTTPRequest request, PwUnsignedResponse response)
	{
		Request = request;
		ErrorCode = response.AppErrorCode;
		Data = response.Data;
		IsWwwError = false;
	}

	public ApiErrorMessage(HTTPRequest request, PwSignatureResponse response)
	{
		Request = request;
		ErrorCode = response.AppErrorCode;
		Data = response.Data;
		IsWwwError = false;
	}

	public ApiErrorMessage(HTTPRequest request, PwCreateAccountResponse response)
	{
		Request = request;
		ErrorCode = response.AppErrorCode;
		Data = response.Data;
		IsWwwError = false;
	}

	public ApiErrorMessage(HTTPRequest request, PwLoginResponse response)
	{
		Request = request;
		ErrorCode = response.AppErrorCode;
		Data = response.Data;
		IsWwwError = false;
	}

	public HTTPRequest Request {
		get;
		private set;
	}

	/// <summary>
	/// Tells readers which group of members to use: WWWError when true, ErrorCode and Data when
	/// false.
	/// </summary>
	public bool IsWwwError {
		get;
		private set;
	}

	public WWWErrorState WWWError {
		get;
		private set;
	}

	public ErrorCode ErrorCode {
		get;
		private set;
	}

	public Dictionary<string, object> Data {
		get;
		private set;
	}
}
