/*
 * Rebuilds an HTTP request so it can be retried. Create-account and login requests are checked
 * first, then unsigned requests, and anything else is treated as a signed request. Each copy takes
 * over the original's response and error handlers, so callers get the retried result through the
 * same callbacks.
 */
using System.Collections.Generic;

using Jackpot.Network;

public static class RetryRequestFactory
{
	public static HTTPRequest GetNewInstance(HTTPRequest request)
	{
		// リクエスト途中で経路が変わるものはケースを分ける
		if (request is PwCreateAccountRequest)
		{
			return CreateAccountCreateRequest(request);
		}
		if (request is PwLoginRequest)
		{
			return CreateLoginRequest(request);
		}

		// リクエストの種類ごとに処理を分ける
		if (request is PwUnsignedRequest)
		{
			return CreateUnsignedRequest(request);
		}

		return CreateSignatureRequest(request);
	}

	private static HTTPRequest CreateAccountCreateRequest(HTTPRequest request)
	{
		var body = request.GetBody(PwCreateAccountRequest.KeyName);
		// Only the body under the create-account key is carried over.
		var retryRequest = new PwCreateAccountRequest(body);
		retryRequest.ResponseHandler += request.ResponseHandler;
		retryRequest.ErrorHandler += request.ErrorHandler;
		return retryRequest;
	}

	private static HTTPRequest CreateLoginRequest(HTTPRequest request)
	{
		// The login retry is built fresh, with no body copied from the original.
		var retryRequest = new PwLoginRequest();
		retryRequest.ResponseHandler += request.ResponseHandler;
		retryRequest.ErrorHandler += request.ErrorHandler;
		return retryRequest;
	}

	private static HTTPRequest CreateUnsignedRequest(HTTPRequest request)
	{
		var body = request.GetAllBodies();
		// The master version field is dropped so it is not copied in as a regular parameter.
		body.Remove(PwUnsignedRequest.MasterVersionKey);
		
		var parameters = new Dictionary<string, object>();

		foreach (var param in body)
		{
			// Only the first value of each body key is kept.
			parameters.Add(param.Key, param.Value[0]);
		}

		var retryRequest = new PwUnsignedRequest(request.Uri.ToString(), parameters);
		retryRequest.ResponseHandler += request.ResponseHandler;
		retryRequest.ErrorHandler += request.ErrorHandler;
		return retryRequest;
	}

	private static HTTPRequest CreateSignatureRequest(HTTPRequest request)
	{
		var body = request.GetAllBodies();
		body.Remove(PwSignatureRequest.MasterVersionKey);
		
		var parameters = new Dictionary<string, object>();

		foreach (var param in body)
		{
			parameters.Add(param.Key, param.Value[0]);
		}

		// Same URI and parameters as the original, rebuilt as a signed request.
		var retryRequest = new PwSignatureRequest(request.Uri.ToString(), parameters);
		retryRequest.ResponseHandler += request.ResponseHandler;
		retryRequest.ErrorHandler += request.ErrorHandler;
		return retryRequest;
	}
}
