/*
 * Holds the bindable slot through which API errors are published for display.
 */
using Jackpot;

public class ApiErrorViewModel
{
	public ApiErrorViewModel()
	{
		ApiError = new BindableObject<ApiErrorMessage> ();
	}

	public BindableObject<ApiErrorMessage> ApiError {
		get;
		private set;
	}

}
