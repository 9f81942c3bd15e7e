namespace Jackpot.Network
{
	public enum HTTPMethod
	{
		Get,
		Post,
	}

	/// <summary>
	/// What the caller reads from the response: Text (the body as UTF-8 text) or Binary (the
	/// body's bytes). Both are kept either way.
	/// </summary>
	public enum HTTPRequestType
	{
		Text,
		Binary,
	}

	/// <summary>
	/// HTTP status codes; a code without a name here still casts to this type.
	/// </summary>
	public enum HTTPStatus
	{
		None = 0,
		OK = 200,
		Created = 201,
		NoContent = 204,
		MovedPermanently = 301,
		Found = 302,
		NotModified = 304,
		BadRequest = 400,
		Unauthorized = 401,
		Forbidden = 403,
		NotFound = 404,
		RequestTimeout = 408,
		Conflict = 409,
		InternalServerError = 500,
		BadGateway = 502,
		ServiceUnavailable = 503,
		GatewayTimeout = 504,
	}
}
