/*
 * Links the player's account to Google Play Games through a lazily created singleton, reporting
 * outcomes as a DataLinkResult to the callback stored by the latest Link or Unlink. Link resets
 * the per-request fields, then Authenticate either uses an existing sign-in or subscribes to the
 * platform's authentication events and starts sign-in. The already-signed-in branch and the
 * sign-in success handler run the same check against the expected link status. With no expected
 * link, DataLinkProcess sends the encrypted player id to the server and records the raw id in the
 * user's link statuses. A separate saved-game path opens a snapshot, writes a new passcode into it
 * when it is empty, then continues into DataLinkProcess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Jackpot;
using Jackpot.Social.GameService;
using Peldaria;
using Jalvezo.Common;
using CasualCore.Lib;

/// <summary>
/// GPGS連携情報。
/// </summary>
public class GpgsManager : SocialManagerBase
{
	/// <summary>
	/// セーブデータ名
	/// </summary>
	private const string SavedGameName = "default";

	/// <summary>
	/// シングルトンのインスタンス。
	/// </summary>
	private static GpgsManager instance;

	/// <summary>
	/// 結果を返すコールバック。
	/// </summary>
	private Action<DataLinkResult> resultCallback;

	/// <summary>
	/// 連携完了APIのレスポンス。
	/// </summary>
	private LinkGooglePlayResponse linkResponse;

	/// <summary>
	/// GpgsのデータにアクセスするClient
	/// </summary>
	private ISavedGameClient savedGameClient;

	/// <summary>
	/// 連携パスコード。
	/// </summary>
	private string passCode;

    /// <summary>
    /// DL連携ステータス
    /// </summary>
    private DataLink linkStatus;

	/// <summary>
	/// コンストラクタ。
	/// </summary>
	private GpgsManager()
	{
	}

	/// <summary>
	/// シングルトンのインスタンスを取得するプロパティ。
	/// </summary>
	public static GpgsManager Instance
	{
		get
		{
			// Creation is unguarded, so two threads reaching this check at once could each
			// construct an instance.
			if (instance == null)
			{
				instance = new GpgsManager();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// SNS連携情報。
	/// </summary>
	public override void IsSignIn(Action<bool> callback)
	{
		// An uninitialized game service counts as signed out, so IsSignedIn is never queried
		// before initialization.
		if (false == PlatformGameService.Instance.IsInitialized)
		{
			callback(false);
			return;
		}

		if (false == PlatformGameService.Instance.IsSignedIn())
		{
			callback(false);
			return;
		}

		callback(true);
	}

	/// <summary>
	/// SNS連携情報。
	/// </summary>
	public override void SignOut()
	{
		// Signing out when not signed in is a silent no-op.
		if (false == PlatformGameService.Instance.IsSignedIn())
		{
			return;
		}
		PlayGamesPlatform.Instance.SignOut();
	}

	/// <summary>
	/// SNS連携情報。
	/// </summary>
    public override void Link(Action<DataLinkResult> resultCallback, DataLink linkStatus)
	{
		// WorkInit clears resultCallback and linkStatus, so it must run before they are assigned
		// here; swapping the order would drop the caller's callback.
		WorkInit();
		this.resultCallback = resultCallback;
        this.linkStatus = linkStatus;

		//// エディター上では、スキップしますね。
		if (Platform.IsEditor())
		{
			// In the editor, success is reported with error code 0 and no server call;
			// linkResponse stays null, so no options are returned.
			ExecResultCallback(DataLinkErrorType.None, 0);
			return;
		}

		Authenticate();
	}

	/// <summary>
	/// SNS連携情報。
	/// </summary>
	public override void Unlink(Action<DataLinkResult> resultCallback = null)
	{
		WorkInit();
		this.resultCallback = resultCallback;

		// The unlink request is sent with no parameters.
		Dictionary<string, object> dict = null;

		ApiRequest.Call<UnlinkGooglePlayResponse>(dict, response =>
		{
			// The local Google sign-in is ended only after the server accepts the unlink.
			SignOut();
			ExecResultCallback(DataLinkErrorType.None);
		}, apiErrorCodeCallbackDict);
	}

	/// <summary>
	/// SNS連携情報。
	/// </summary>
	protected override void ApiErrorCodeCallback(Peldaria.ErrorCode errorCode)
	{
		// API failures from either request carry the server's error code through as ApiError.
		ExecResultCallback(DataLinkErrorType.ApiError, errorCode);
	}

	protected override void OnSuccessAuthenticate()
	{
		base.OnSuccessAuthenticate();
		// Pairs with AddAuthenticateEvents in Authenticate, so handlers are detached on both
		// success and failure.
		RemoveAuthenticateEvents();

		logger.Debug("Gpgs ID : " + PlatformGameService.Instance.PlayerIdentifier());

        // A null linkStatus means no link is expected yet, so the server link is created;
        // otherwise the signed-in player must match the stored service_id, e.g. stored "A" but
        // signed in as "B" signs out and reports ServiceIdMismatchError.
        if (linkStatus == null)
        {
            DataLinkProcess();
        }
        else if (linkStatus.service_id != PlatformGameService.Instance.PlayerIdentifier())
        {
            SignOut();
            ExecResultCallback(DataLinkErrorType.ServiceIdMismatchError);
            return;
        }
        else
        {
            // The ids match, so success is reported without contacting the server.
            ExecResultCallback(DataLinkErrorType.None);
        }
	}

	protected override void OnFailAuthenticate(GameServiceError error)
	{
		base.OnFailAuthenticate(error);
		RemoveAuthenticateEvents();

		// Sign-in failure is reported as LoginError; the GameServiceError details are not
		// forwarded.
		ExecResultCallback(DataLinkErrorType.LoginError);
	}

	/// <summary>
	/// Gpgsのセーブデータをオープンした時の動き。
	/// </summary>
	private void OnOpenedSavedGame(SavedGameRequestStatus status,
		ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			logger.Debug("Opened SavedGame Success");
			// Reading continues in ReadSavedGameData, which receives the metadata too so it can
			// commit an update to the same snapshot.
			savedGameClient.ReadBinaryData(
				game,
				(st, savedData) => ReadSavedGameData(st, savedData, game));
		}
		else
		{
			logger.Debug("Opened SavedGame Error: " + status.ToString());
            ExecResultCallback(DataLinkErrorType.GameServiceOpenedSavedGameError);
		}
	}

	/// <summary>
	/// SavedGameDataの更新
	/// </summary>
	private void OnUpdateSavedGameData(SavedGameRequestStatus status,
		ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			logger.Debug("Update SavedGameData Success");
			DataLinkProcess();
		}
		else
		{
			logger.Debug("Update SavedGameData Error:" + status.ToString());
            // A failed commit ends the flow without linking, since the passcode was not stored.
            ExecResultCallback(DataLinkErrorType.GameServiceSavedGameDataError);
		}
	}

	/// <summary>
	/// 作業ワークの初期化。
	/// </summary>
	private void WorkInit()
	{
		// Clearing linkResponse keeps options from an earlier link from leaking into this
		// request's result.
		resultCallback = null;
		linkResponse = null;
        linkStatus = null;
		passCode = string.Empty;
	}

	/// <summary>
	/// Gpgsの認証をします。
	/// </summary>
	private void Authenticate()
	{
		logger.Debug("IsSignIn : " + PlatformGameService.Instance.IsSignedIn());

		// When already signed in, the expected-link check runs immediately instead of waiting for
		// the authentication event.
		if (PlatformGameService.Instance.IsSignedIn())
		{
			if (linkStatus == null)
			{
				DataLinkProcess();
			}
			else if (linkStatus.service_id != PlatformGameService.Instance.PlayerIdentifier())
			{
				SignOut();
				ExecResultCallback(DataLinkErrorType.ServiceIdMismatchError);
				return;
			}
			else
			{
				ExecResultCallback(DataLinkErrorType.None);
			}
		}
		else
		{
			logger.Debug("Authenticate : " + PlatformGameService.Instance.IsSignedIn());

			// Events must be attached before Authenticate starts so the completion reaches
			// OnSuccessAuthenticate or OnFailAuthenticate.
			AddAuthenticateEvents();
			PlatformGameService.Instance.Authenticate();
		}
	}

	/// <summary>
	/// SNSの連携情報、及びサーバの連携パスコードを記録した
	/// セーブデータをオープンします。
	/// </summary>
	private void OpenSavedGame()
	{
		savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		// Reads from the network only, and UseOriginal keeps the original snapshot if a conflict
		// is found.
		savedGameClient.OpenWithAutomaticConflictResolution(
			SavedGameName,
			DataSource.ReadNetworkOnly,
			ConflictResolutionStrategy.UseOriginal,
			OnOpenedSavedGame);
	}

	/// <summary>
	/// セーブデータが新規であればサーバでIDを生成し、保存する。
	/// 既存であればサーバに連携を依頼する。
	/// </summary>
	private void DataLinkProcess()
	{
		// The player id is encrypted before being sent; the link statuses keep the raw one, which
		// the link check compares.
		string snsId = Encrypt(PlatformGameService.Instance.PlayerIdentifier());
		var dict = new Dictionary<string, object>
		{
			{ "sns_id", snsId },
		};
		ApiRequest.Call<LinkGooglePlayResponse>(dict, response =>
		{
            // Updates the existing gpgs entry in place, or adds one, so the list holds at most the
            // one entry this code touches.
            var dl = User.Instance.DataLinkStatuses.FirstOrDefault(st => st.service_type == ServiceType.gpgs);
            if (dl != null)
            {
                dl.service_id = PlatformGameService.Instance.PlayerIdentifier();
            }
            else
            {
                User.Instance.DataLinkStatuses.Add(new DataLink(PlatformGameService.Instance.PlayerIdentifier(), ServiceType.gpgs));
            }
			// Setting linkResponse before ExecResultCallback is what lets the success result carry
			// options and purchased stone.
			linkResponse = new LinkGooglePlayResponse(response);
			ExecResultCallback(DataLinkErrorType.None);
		}, apiErrorCodeCallbackDict);
	}

	/// <summary>
	/// Gpgsのセーブデータから引継ぎ情報を読み取る。
	/// </summary>
	private void ReadSavedGameData(SavedGameRequestStatus status,
		byte[] savedGameData, ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success)
		{
			logger.Debug("Read SavedGameData Success : " + game);
			// A zero-length payload is treated as a fresh snapshot: a new passcode is generated
			// and saved instead of read.
			if (savedGameData.Length > 0)
			{
				string json = Encoding.UTF8.GetString(savedGameData);
				logger.Debug("Json of SavedGameData loaded");
				var reader = new JsonReader(json);
				// The stored passcode is kept in passCode before linking proceeds.
				passCode = reader.GetString("data_link_passcode");

				DataLinkProcess();
			}
			else
			{
				logger.Debug("SavedData Not Found");
				// Format "N" gives 32 hex digits with no hyphens.
				passCode = Guid.NewGuid().ToString("N");
				var updatedDict = new Dictionary<string, object>
				{
					{ "data_link_passcode", passCode },
				};
				JsonReader reader = new JsonReader(updatedDict);
				var updatedJsonData = Encoding.UTF8.GetBytes(reader.ToString());
				logger.Debug("Save Json For SavedGameData");

				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
				// The description is stamped with the current time when the passcode is first
				// saved.
				builder = builder.WithUpdatedDescription(
					"SavedGameData at " + DateUtil.ToDateTimeOffset(DateUtil.Now));
				SavedGameMetadataUpdate updatedMetadata = builder.Build();
				// OnUpdateSavedGameData continues into DataLinkProcess only if this commit
				// succeeds.
				savedGameClient.CommitUpdate(
					game,
					updatedMetadata,
					updatedJsonData,
					OnUpdateSavedGameData);
			}
		}
		else
		{
			logger.Debug("read snapshot fail:" + status.ToString());
			ExecResultCallback(DataLinkErrorType.GameServiceSavedGameDataError);
		}
	}

	/// <summary>
	/// 処理結果をコールバックします。
	/// </summary>
	private void ExecResultCallback(DataLinkErrorType error, ErrorCode errorCode = 0)
	{
		// Built on every path, including errors, so the caller always sees ServiceType Gpgs and
		// the error kind.
		DataLinkResult result = new DataLinkResult();

		result.ServiceType = DataLinkServiceType.Gpgs;
		result.Error = error;
		result.ErrorCode = errorCode;

		if (error == DataLinkErrorType.None)
		{
			// On success the base Id is set to the signed-in player's raw identifier as well as
			// returned in the result.
			Id = PlatformGameService.Instance.PlayerIdentifier();
			result.Id = Id;
			//// GoodPlayServiceとの連携処理に成功している場合のみ、引き継ぎ中の商品情報を返す。
			if (linkResponse != null && linkResponse.options != null)
			{
				// Options are returned only after a server link response with options; the editor
				// path and the matched-id path leave them unset.
				result.Options = linkResponse.options;
				result.CurrentPurchasedStone = linkResponse.purchased_stone;
			}
			logger.Debug("ExecResultCallback: success");
		}
		else
		{
			logger.Debug("ExecResultCallback: error: " + error);
		}

		// Unlink allows a null callback, in which case the result is built and logged but not
		// delivered.
		if (resultCallback != null)
		{
			resultCallback(result);
		}
	}
}
