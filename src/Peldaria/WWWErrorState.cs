namespace Peldaria
{
	/// <summary>
	/// Why an API request got no answer (ApiErrorMessage's transport failure): the connection
	/// reported an error, or the request timed out without one.
	/// </summary>
	public enum WWWErrorState
	{
		WWWError,
		Timeout,
	}
}
