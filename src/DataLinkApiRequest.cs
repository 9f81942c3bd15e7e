/*
 * Sends the account-transfer login after a data link. The request carries the serialized options
 * and service type, plus a random string, and a mask header built from that string with the RSA
 * public key. On success the response is parsed with the same random string; the returned user id
 * and common key are stored, and the data goes to onResponse. On failure, app error codes found in
 * onError go to their callback, and all others go to the shared API error view model. PreStart
 * adds its loading-view handlers before Start opens the view and sends, so the view closes after
 * both outcomes.
 */
using UnityEngine;
using System;
using MiniJSON;
using Peldaria;
using Jackpot.Network;
using Jackpot.Accounts;
using System.Collections.Generic;
using Jalvezo.Common;

public static class DataLinkApiRequest
{
    /// <summary>
    /// APIリクエストデリゲート
    /// </summary>
    /// <param name="dataLinkResult"></param>
    /// <param name="onResponse"></param>
    /// <param name="onError"></param>
    public static void LoginAfterTransfer(DataLinkResult dataLinkResult, Action<Dictionary<string, object>> onResponse, Dictionary<ErrorCode, Action> onError = null)
    {
        string path = ApiDictHelper.GetAccountTransferPath();
        var parameter = new Dictionary<string, object>() { { "options", DataLinkUtil.CreateOptionsJsonString(dataLinkResult.Options) }, { "service_type", (int)dataLinkResult.ServiceType } };
        var request = new PwSignatureRequest(path, parameter);
        // The 32-character random string is kept in the closure, because PwCreateAccountResponse
        // needs the same value to read the reply.
        var randomString = RandomString.Create(32);
        request.SetAttribute("_random_string", randomString);
        var maskData = MaskData.Create(APIConfig.rsaPublicKey, randomString);
        request.SetHeader("X-MASK-DATA", maskData.ToString());
        request.SetHeader(XPlatform, AuthUtil.PlatformCode.ToString());
        request.ResponseHandler += (HTTPRequest sender, HTTPResponse response) =>
        {
            var signatureRequest = (PwSignatureRequest)sender;
            var pwSignatureResponse = new PwSignatureResponse(response, signatureRequest.RequestId);
            if (pwSignatureResponse.IsFailure)
            {
                // Only codes present in onError are handled by the caller. With a null dictionary,
                // or any code not in it, the global error view is used instead.
                if (onError != null && onError.ContainsKey(pwSignatureResponse.AppErrorCode))
                {
                    onError[pwSignatureResponse.AppErrorCode]();
                    return;
                }
                ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, pwSignatureResponse);
                return;
            }
            var createAccountResponse = new PwCreateAccountResponse(response, randomString);
            // The new user id replaces the current one, and PersonInfo is updated too when it
            // already exists.
            User.Instance.PersonId = createAccountResponse.UserId;
            if (User.Instance.PersonInfo != null)
            {
                User.Instance.PersonInfo.id = createAccountResponse.UserId;
            }
            CommonKey.Store(createAccountResponse.CommonKey, string.Empty, true);
            onResponse(createAccountResponse.Data);
        };
        request.ErrorHandler += delegate(HTTPRequest sender, HTTPResponse response)
        {
            // A transport error with error text is shown as a network error; one without text is
            // treated as a timeout.
            if (response.HasErrorText)
            {
                ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, WWWErrorState.WWWError);
                return;
            }
            ApiErrorHandler.Instance.ViewModel.ApiError.Value = new ApiErrorMessage(sender, WWWErrorState.Timeout);
        };
        // Handlers run in the order they were added, so the success handler above runs before
        // PreStart closes the loading view.
        PreStart(request);
        Start(request);
    }

    static void Start(HTTPRequest request)
    {
        LoadingView.Instance.Open();
        request.Send();
    }

    static void PreStart(HTTPRequest request)
    {
        request.ResponseHandler += (sender, response) =>
        {
        };
        request.ResponseHandler += (_, __) =>
        {
            LoadingView.Instance.Close();
        };
        request.ErrorHandler += (_, __) =>
        {
            LoadingView.Instance.Close();
        };
    }

    static Jackpot.ILogger logger;
    static readonly string XPlatform = "X-PLATFORM";
}
