using System;
using System.Collections.Generic;
using System.Text;
using Jackpot.Social.GameService;
using Peldaria;

/// <summary>
/// Base of the services an account links to (Facebook, Game Center, Google Play, RennoTo ID).
/// Each one signs in with its service, then tells the server; the result comes back as a
/// DataLinkResult. Holds what they share: the API error handlers, the game-service authentication
/// events and the encryption of the service ids sent to the server.
/// </summary>
public abstract class SocialManagerBase
{
	protected readonly Jackpot.ILogger logger;

	/// <summary>The server errors of the link APIs, each reported through ApiErrorCodeCallback.</summary>
	protected readonly Dictionary<ErrorCode, Action> apiErrorCodeCallbackDict;

	protected SocialManagerBase()
	{
		logger = Jackpot.Logger.Get(GetType().Name);
		apiErrorCodeCallbackDict = DataLinkUtil.CreateApiErrorCodeCallback(ApiErrorCodeCallback);
	}

	/// <summary>The player's id on the service, once signed in.</summary>
	public string Id { get; protected set; }

	public abstract void IsSignIn(Action<bool> callback);

	public abstract void SignOut();

	/// <summary>Signs in and links; linkStatus is the link the server already has for this service, or null.</summary>
	public abstract void Link(Action<DataLinkResult> resultCallback, DataLink linkStatus);

	/// <summary>Removes the link; a service that cannot be unlinked reports LogoutError.</summary>
	public virtual void Unlink(Action<DataLinkResult> resultCallback = null)
	{
		if (resultCallback != null) {
			resultCallback(new DataLinkResult(DataLinkErrorType.LogoutError));
		}
	}

	/// <summary>A link API answered with an error code.</summary>
	protected abstract void ApiErrorCodeCallback(ErrorCode errorCode);

	protected virtual void OnSuccessAuthenticate()
	{
	}

	protected virtual void OnFailAuthenticate(GameServiceError error)
	{
	}

	/// <summary>Listens to the game service's authentication result (OnSuccessAuthenticate / OnFailAuthenticate).</summary>
	protected void AddAuthenticateEvents()
	{
		GameServiceManager.Instance.SuccessAuthenticationEvent += OnSuccessAuthenticate;
		GameServiceManager.Instance.FailAuthenticationEvent += OnFailAuthenticate;
	}

	protected void RemoveAuthenticateEvents()
	{
		GameServiceManager.Instance.SuccessAuthenticationEvent -= OnSuccessAuthenticate;
		GameServiceManager.Instance.FailAuthenticationEvent -= OnFailAuthenticate;
	}

	/// <summary>
	/// A service id as sent to the server: base64 of a random 16-byte IV followed by the UTF-8 text
	/// encrypted with AES-128-CBC under the session key (CryptUtil).
	/// </summary>
	protected string Encrypt(string value)
	{
		byte[] iv = CryptUtil.AesCreateIV();
		byte[] encrypted = CryptUtil.AesEncrypt(iv, CryptUtil.AesCreateKeySession(), Encoding.UTF8.GetBytes(value ?? string.Empty));
		byte[] data = new byte[iv.Length + encrypted.Length];
		Array.Copy(iv, data, iv.Length);
		Array.Copy(encrypted, 0, data, iv.Length, encrypted.Length);
		return Convert.ToBase64String(data);
	}
}
