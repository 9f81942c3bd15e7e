/*
 * Sends game API requests as unsigned, signed, account-creation and login calls. Each call builds
 * a request, attaches response and transport-error handlers, then runs PreStart and Start in that
 * order. A successful response is cached under its type parameter and passed to the caller as a
 * dictionary. A failure goes to the caller's handlers or, by default, is assigned to the shared
 * ApiErrorHandler view model. Call needs a session key, so it triggers Login when none exists, and
 * Login creates an account when no common key is stored; one first call can chain all three. The
 * isBackend flag hides the loading view and, where accepted, the default error display.
 */
using System.Collections.Generic;
using Jackpot;
using Jackpot.Accounts;
using Jackpot.Messaging;
using User = Jalvezo.Common.User;
using Jackpot.Network;
using Peldaria;
using Jalvezo.Common;

public static class ApiRequest
{
	/// <summary>
	///Callings the unsigned ignore system error.
	/// </summary>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <param name="param">Parameter.</param>
	/// <param name="onResponse">On success.</param>
	/// <param name="onError">On common error, null for default error behaviour.</param>
	/// <param name="isBackend">If set to <c>true</c>, the loading view is not shown</param>
	public static void CallUnsignedIgnoreSystemError<T>(Dictionary<string, object> param, System.Action<Dictionary<string, object>> onResponse, System.Action<ErrorCode>onError = null, bool isBackend = false)
	where T : IDLiteBase
	{
		// The URL is looked up by T's type name; an unregistered T yields a null URL that is still
		// handed to the request.
		var url = ApiDictHelper.GetPath<T>();
		var request = new PwUnsignedRequest(url, param);
		request.ResponseHandler += (sender, response) =>
		{
			var apiResponse = new PwUnsignedResponse(response);
			// When onError is given it receives every application error and nothing is published;
			// without it the error is published only when isBackend is false.
			if (apiResponse.IsFailure)
			{
				if (onError != null)
				{
					onError(apiResponse.AppErrorCode);
				}
				else if (!isBackend)
				{
					ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, apiResponse);
				}
				return;
			}
			
			// The response is cached under T before onResponse runs.
			ApiResponseHelper.CacheResponseInstance<T>(apiResponse.Data);
			if (onResponse != null)
			{
				onResponse(apiResponse.Data);
			}
			
		};
		// A transport failure reports WWW_ERROR only when onError is given; otherwise nothing
		// happens except the loading view closing.
		request.ErrorHandler += (sender, response) =>
		{
			if (onError != null)
			{
				onError(ErrorCode.WWW_ERROR);
			}
		};
		// PreStart must come before Start so the loading-view close handlers are attached before
		// Send.
		PreStart(request, isBackend);
		Start(request, isBackend);
	}

	/// <summary>
	/// Call unsigned api with parameter object
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="parameter"></param>
	/// <param name="onResponse"></param>
	public static void CallUnsigned<T>(Dictionary<string, object> param, System.Action<Dictionary<string, object>> onResponse, Dictionary<ErrorCode, System.Action> onError = null, System.Action onCommonError = null)
	where T : IDLiteBase
	{
		var url = ApiDictHelper.GetPath<T>();
		var request = new PwUnsignedRequest(url, param);
		request.ResponseHandler += (sender, response) =>
		{
			var apiResponse = new PwUnsignedResponse(response);
			if (apiResponse.IsFailure)
			{
				// onCommonError runs on every failure, in addition to either the matching code
				// handler or the default display. For example, a code missing from onError runs
				// onCommonError and then publishes to the shared view model.
				if (onCommonError != null)
				{
					onCommonError();
				}
				if (onError != null && onError.ContainsKey(apiResponse.AppErrorCode))
				{
					onError[apiResponse.AppErrorCode]();
				}
				else
				{
					ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, apiResponse);
				}
				return;
			}
			
			ApiResponseHelper.CacheResponseInstance<T>(apiResponse.Data);
			if (onResponse != null)
			{
				onResponse(apiResponse.Data);
			}
		};
		request.ErrorHandler += (sender, response) =>
		{
			if (onCommonError != null)
			{
				onCommonError();
			}
			// A response with error text is published as WWWError; one without it is treated as a
			// timeout.
			if (response.HasErrorText)
			{
				ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, WWWErrorState.WWWError);
			}
			else
			{
				ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, WWWErrorState.Timeout);
			}
		};
		PreStart(request);
		Start(request);
	}

	/// <summary>
	/// Call signed api with parameter object
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="parameter"></param>
	/// <param name="onResponse"></param>
	/// <param name="isBackend">if set to <c>true</c> is backend.</param>
	public static void Call<T>(Dictionary<string, object>param, System.Action<Dictionary<string, object>> onResponse, bool isBackend)
	where T : IDLiteBase
	{
		// This overload passes no per-code handlers, so every application failure falls back to
		// the default display unless isBackend is set.
		Call<T>(param, onResponse, null, isBackend);
	}

	/// <summary>
	/// Call signed api with parameter object
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="parameter"></param>
	/// <param name="onResponse"></param>
	/// <param name="onError"></param>
	/// <param name="isBackend"></param>
	public static void Call<T>(Dictionary<string, object>param, System.Action<Dictionary<string, object>> onResponse, Dictionary<ErrorCode, System.Action> onError = null, bool isBackend = false)
	where T : IDLiteBase
	{
		var url = ApiDictHelper.GetPath<T>();
		// Without a session key nothing is sent yet: Login runs first, possibly creating an
		// account, then re-enters Call with the same param, onResponse and onError.
		if (!SessionKey.Exists())
		{
			Login(() => Call<T>(param, onResponse, onError));
			return;
		}
		
		var request = new PwSignatureRequest(url, param);
		request.ResponseHandler += (sender, response) =>
		{
			var pwSignatureRequest = (PwSignatureRequest)sender;
			
			// The signed response is built from the raw response together with the RequestId of
			// the request that sent it.
			var apiResponse = new PwSignatureResponse(response, pwSignatureRequest.RequestId);
			if (apiResponse.IsFailure)
			{
				if (onError != null && onError.ContainsKey(apiResponse.AppErrorCode))
				{
					onError[apiResponse.AppErrorCode]();
				}
				else if (!isBackend)
				{
					ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, apiResponse);
				}
				return;
			}
			
			ApiResponseHelper.CacheResponseInstance<T>(apiResponse.Data);

			// For PersonMeResponse the global User is refreshed and the header updated before
			// onResponse, so the callback sees the new user state.
			if (typeof(T) == typeof(PersonMeResponse))
			{
				User.Instance.Refresh(new PersonMeResponse(apiResponse.Data));
				SceneManager.UpdateHeader();
			}
			
			if (onResponse != null)
			{
				onResponse(apiResponse.Data);
			}
		};
		request.ErrorHandler += (sender, response) =>
		{
			// In backend mode transport failures produce no display; otherwise they are published
			// as WWWError or Timeout.
			if (!isBackend)
			{
				if (response.HasErrorText)
				{
					ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, WWWErrorState.WWWError);
				}
				else
				{
					ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, WWWErrorState.Timeout);
				}
			}
		};
		PreStart(request, isBackend);
		Start(request, isBackend);
	}

	/// <summary>
	/// Call signed api with parameter object
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="parameter"></param>
	/// <param name="onResponse"></param>
	/// <param name="onError"></param>
	public static void CallIgnoreSystemError<T>(Dictionary<string, object> param, System.Action<Dictionary<string, object>> onResponse, System.Action<ErrorCode>onError)
	where T : IDLiteBase
	{
		// There is no session-key check here, and onError receives both application codes and
		// WWW_ERROR with no default display in either case.
		var url = ApiDictHelper.GetPath<T>();
		var request = new PwSignatureRequest(url, param);
		request.ResponseHandler += (sender, response) =>
		{
			var pwSignatureRequest = (PwSignatureRequest)sender;
			
			var apiResponse = new PwSignatureResponse(response, pwSignatureRequest.RequestId);
			if (apiResponse.IsFailure)
			{
				onError(apiResponse.AppErrorCode);
				return;
			}
			
			ApiResponseHelper.CacheResponseInstance<T>(apiResponse.Data);
			
			if (typeof(T) == typeof(PersonMeResponse))
			{
				User.Instance.Refresh(new PersonMeResponse(apiResponse.Data));
				SceneManager.UpdateHeader();
			}
			
			if (onResponse != null)
			{
				onResponse(apiResponse.Data);
			}
		};
		request.ErrorHandler += (sender, response) =>
		{
			onError(ErrorCode.WWW_ERROR);
		};
		PreStart(request);
		Start(request);
	}

	/// <summary>
	/// Create account.
	/// </summary>
	/// <param name="userName">User name.</param>
	/// <param name="onAfterCreate">On after create.</param>
	/// <param name="onError">On common error, null for default error behaviour.</param>
	public static void CreateAccount(string userName, System.Action onAfterCreate = null, Dictionary<ErrorCode, System.Action> onError = null)
	{
		var request = new PwCreateAccountRequest(userName);
		request.ResponseHandler += (sender, response) =>
		{
			var pwCreateAccountRequest = (PwCreateAccountRequest)sender;
			// The response is decoded using the RandomString generated by the request.
			var apiResponse = new PwCreateAccountResponse(response, pwCreateAccountRequest.RandomString);
			if (apiResponse.IsFailure)
			{
				if (onError != null && onError.ContainsKey(apiResponse.AppErrorCode))
				{
					onError[apiResponse.AppErrorCode]();
				}
				else
				{
					ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, apiResponse);
				}
				
				return;
			}
			
			// Storing the common key is what lets a following Login skip account creation;
			// PersonId is then set and the Uuid persisted.
			CommonKey.Store(apiResponse.CommonKey);
			User.Instance.PersonId = apiResponse.UserId;
			User.Instance.Uuid.Save();
			
			if (onAfterCreate != null)
			{
				onAfterCreate();
			}
		};
		request.ErrorHandler += (sender, response) =>
		{
			if (response.HasErrorText)
			{
				ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, WWWErrorState.WWWError);
			}
			else
			{
				ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, WWWErrorState.Timeout);
			}
		};
		PreStart(request);
		Start(request);
	}

	/// <summary>
	/// Login.
	/// </summary>
	/// <param name="onAfterLogin">On after login.</param>
	public static void Login(System.Action onAfterLogin)
	{
		// No common key means no account yet, so an account is created under the default name and
		// its completion re-enters Login, which then finds the key.
		if (!CommonKey.Exists())
		{
			CreateAccount(DefaultName.GetDefaultName(), () => Login(onAfterLogin));
			return;
		}
		
		var request = new PwLoginRequest();
		request.ResponseHandler += (sender, response) =>
		{
			var pwLoginRequest = (PwLoginRequest)sender;
			var apiResponse = new PwLoginResponse(response, pwLoginRequest.RandomString, pwLoginRequest.RequestId);
			if (apiResponse.IsFailure)
			{
				// Login has no caller error hook, so failures always go to the shared view model.
				ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, apiResponse);
				return;
			}
			
			// Once the session key is stored, later Call invocations skip the Login branch;
			// AuthCount is incremented once per successful login.
			SessionKey.Store(apiResponse.SessionKey);
			AuthCount.Store(AuthCount.Resolve().Increment());

			var res = new AccountLoginResponse(apiResponse.Data);
			User.Instance.Refresh(res);
			User.Instance.Progress = res.quest_progress;
			// Chat and lobby endpoints from the login response are kept for the later chat and
			// Photon connections.
			ApplicationCache.Instance.Set(ChatConfig.WebSocketUriKey, res.chat_ws_server);
			ApplicationCache.Instance.Set(ChatConfig.AppCodeCacheKey, res.chat_app_code);
			PhotonService.LobbyUri = new System.Uri(res.wsnet_lobby_server);
			SmartBeat.SmartBeat.setUserId(User.Instance.PersonId.ToString());
			SmartBeat.SmartBeat.addExtraData("UUID",User.Instance.Uuid.Value);

			//DataLockerのキャッシュを消しヘッダーを更新する
			SceneManager.UpdateHeader();

			// onAfterLogin runs whether the chat connection succeeds or fails, so a chat failure
			// never blocks the caller's continuation.
			ChatManager.Instance.Connect(()=>{
				if (onAfterLogin != null) {
					onAfterLogin ();
				}
			},(MessagingError error)=>{
				if (onAfterLogin != null) {
					onAfterLogin ();
				}
			});
		};
		request.ErrorHandler += (sender, response) =>
		{
			if (response.HasErrorText)
			{
				ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, WWWErrorState.WWWError);
			}
			else
			{
				ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, WWWErrorState.Timeout);
			}
		};
		PreStart(request);
		Start(request);
	}

	public static void Start(HTTPRequest request, bool isBackend=false)
	{
		// The loading view opened here is closed by the handlers PreStart attached.
		if (!isBackend) {
			LoadingView.Instance.Open ();

		}
		request.Send();
	}

	/// <summary>
	/// Start送信の前に実行する共通処理を記述
	/// </summary>
	/// <param name="request">Request.</param>
	private static void PreStart(HTTPRequest request, bool isBackend=false)
	{
		request.ResponseHandler += (sender, response) =>
		{
		};

		// Backend requests get no close handlers, which matches Start opening no loading view for
		// them.
		if (!isBackend) {
			request.ResponseHandler += (_, __) =>
			{
				LoadingView.Instance.Close ();
			};

			request.ErrorHandler += (_, __) =>
			{
				LoadingView.Instance.Close ();
			};			
		}
	}
}
