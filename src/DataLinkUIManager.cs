/*
 * Runs the account data-link flows and shows the popups that report how they ended. A caller
 * starts a flow with OpenLoginPopup, DirectLink or DirectLinkForEnterFacebookList. Each of these
 * stores the caller's callback in the shared exitCallback field before making asynchronous
 * DataLinkManager calls. A path then ends in ExitSuccess, in ExitError, in the login popup's close
 * handler, or in a transfer confirmation popup, and the first three hand a DataLinkResult to the
 * stored callback. One instance holds only one callback, so a new flow started before the previous
 * one ends replaces the earlier callback. A transfer that succeeds returns the game to the title
 * scene.
 */
using System;
using Jackpot;
using Peldaria;
using static Jalvezo.Common.DictionaryKeys;
using DataLink = Jalvezo.Common.DictionaryKeys.DataLink;

public class DataLinkUIManager
{
    //--------------------------------------------------------------------------------------
    // Prefabs
    //
    private const string LoginPopupPrefabPath = "Default/Prefabs/UI/DataLink/DataLinkLoginPopup";
    private const string TransferConfirmPopupPrefabPath = "Default/Prefabs/UI/DataLink/DataLinkTransferConfirmPopup";
    private const string TransferFinalConfirmPopupPrefabPath = "Default/Prefabs/UI/DataLink/DataLinkTransferFinalConfirmPopup";
    private const string DeleteStoneConfirmPopupPrefabPath = "Default/Prefabs/UI/DataLink/DataLinkDeleteStoneConfirmPopup";

    //--------------------------------------------------------------------------------------
    // Singleton Instance

    private static DataLinkUIManager instance;
    /// <summary>
    /// Created on the first access with a plain null check. The constructor is public, so other
    /// instances can still exist, and each one keeps its own exitCallback.
    /// </summary>
    public static DataLinkUIManager Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new DataLinkUIManager();
            }
            return instance;
        }
    }

    //--------------------------------------------------------------------------------------
    // Member Fields

    private Action<DataLinkResult> exitCallback;
    private ILogger logger;

    //--------------------------------------------------------------------------------------
    // Constructer

    public DataLinkUIManager () 
    {
        // With no callback set, ExecExitCallback does nothing until one of the entry methods
        // assigns a callback.
        exitCallback = null;
        logger = Logger.Get<DataLinkUIManager>();
    }

    //--------------------------------------------------------------------------------------
    // UI API
    #region UI API

    // コードからデータ引継ぎの操作を行う際に呼ぶメソッド
    public void OpenLoginPopup(Action<DataLinkResult> callback)
    {
        // Set before the asynchronous work starts, because both ExitError and the login popup's
        // close handler read it later through ExecExitCallback.
        exitCallback = callback;

        // PlatformDataLink may first ask the user to link GameCenter or GPGS. An error in its
        // result goes to ExitError, which can show a message before the callback runs, and the
        // login popup is then never opened.
        PlatformDataLink(result => {
            if(result.Error != DataLinkErrorType.None)
            {
                // 連携エラーメッセージを表示する
                ExitError(result);
                return;
            }
                
            // The close handler passes on the result captured from the platform step. So the
            // caller receives that result, not anything built inside the login popup.
            var loginPopupObj = CustomStackPopupManager.Instance.Open(LoginPopupPrefabPath, null, go => 
            {
                // ポップアップを閉じたらコールバックを実行する
                ExecExitCallback(result);
            });
            var dataLink = loginPopupObj.GetComponent<DataLinkLoginController>();
            // The login popup is initialised from the status response that came back with the
            // platform link result.
            dataLink.Initialize(result.DataLinkStatus);
        });
    }
    #endregion

    //--------------------------------------------------------------------------------------
    // Direct Data Link
    //
    // データ引継ぎポップアップを表示せずに直接続行するAPI
    // 一部の遷移でのみ使用する
    #region Direct Data Link

    // 指定したサービスへ即時にデータ引き継ぎを行う
    // ※サービスへのログインやログアウトは行わない
    // ※再引継ぎメッセージは表示しない
    public void DirectLink(DataLinkServiceType serviceType, Action<DataLinkResult> callback)
    {
        exitCallback = callback;
        // The link status is fetched first so that Link can receive the current entry for this
        // service. For a service with no link, that entry can be null, which the Facebook variant
        // below treats as not linked.
        DataLinkManager manager = DataLinkManager.Instance;
        manager.LinkStatus(statusResult => {
            if(statusResult.Error != DataLinkErrorType.None)
            {
                // 連携エラー
                ExitError(statusResult);
                return;
            }
            Peldaria.DataLink dataLinkStatus = DataLinkUtil.GetDataLinkStatus(serviceType, statusResult.DataLinkStatus);
            manager.Link(serviceType, result => {
                if(result.Error != DataLinkErrorType.None)
                {
                    // 連携エラー
                    ExitError(result);
                    return;
                }

                // 引き継ぎ情報あり
                if(manager.CanTransferOptions(serviceType, result.Options))
                {
                    // When transfer options exist, control passes to the confirmation popup, and
                    // nothing here invokes the callback. It stays stored, so a later ExitSuccess
                    // or ExitError call reaches it.
                    OpenTransferConfirmPopup(result);
                }
                else
                {
                    // 引き継ぎ情報なしならそのまま終了
                    ExitSuccess(DataLinkUIMessageType.None, result);
                }
            }, dataLinkStatus);
        });
    }

    // - ログインボタン連携の『Facebook好友一覧』画面へ遷移する際に呼ぶ
    // - 『Facebookの好友一覧を取得』ボタン連携が押された時には呼ばない
    public void DirectLinkForEnterFacebookList(Action<DataLinkResult> callback)
    {
        exitCallback = callback;
        DataLinkManager manager = DataLinkManager.Instance;
        DataLinkServiceType serviceType = DataLinkServiceType.Facebook;
        // A user who is not signed in to Facebook skips the link entirely. ExitSuccess with None
        // produces no message, so the callback simply receives a fresh result with no error.
        manager.IsSignIn(serviceType, isSignIn => {
            logger.Debug("DirectLinkForEnterFacebookFriend: isSignIn: " + isSignIn);
            if(!isSignIn)
            {
                ExitSuccess(DataLinkUIMessageType.None, new DataLinkResult(DataLinkErrorType.None));
                return;
            }
            manager.LinkStatus(statusResult => {
                if(statusResult.Error != DataLinkErrorType.None)
                {
                    ExitError(statusResult);
                    return;
                }
                // A null entry means Facebook has no link on the account. In that case the flow
                // returns at once instead of calling Link.
                Peldaria.DataLink dataLinkStatus = DataLinkUtil.GetDataLinkStatus(serviceType, statusResult.DataLinkStatus);
                // FB未連携ならすぐに帰る
                if(dataLinkStatus == null)
                {
                    ExitSuccess(DataLinkUIMessageType.None, new DataLinkResult(DataLinkErrorType.None));
                    return;
                }
                // 直リン処理へ
                manager.Link(serviceType, result => {
                    if(result.Error != DataLinkErrorType.None)
                    {
                        ExitError(result);
                        return;
                    }

                    // 引き継ぎ情報あり
                    if(manager.CanTransferOptions(serviceType, result.Options))
                    {
                        // This follows the same branching as DirectLink: existing transfer data
                        // opens the confirmation popup, otherwise the flow ends quietly.
                        OpenTransferConfirmPopup(result);
                    }
                    else
                    {
                        // 引き継ぎ情報なしならそのまま終了
                        ExitSuccess(DataLinkUIMessageType.None, result);
                    }
                }, dataLinkStatus);
            });
        });
    }
    #endregion

    //--------------------------------------------------------------------------------------
    // Transition Popup
    // 
    // 各文言のポップアップをポップアップマネージャーを使って遷移する
    // DataLinkLoginController経由ではなく
    // ApiConnectなどのDataLinkを直接扱うクラスから呼ぶメソッド
    #region Transition Popup

    // 引き継ぎ確認ポップアップを開く
    // @note loginController != null の時は
    // DataLinkLoginControllerに設定された情報のみ表示する
    public void OpenTransferConfirmPopup(DataLinkResult dataLinkResult, DataLinkLoginController loginController = null)
    {
        // When loginController is passed in, the controller limits the popup to the information
        // that controller holds.
        var popupObj = CustomStackPopupManager.Instance.Open(TransferConfirmPopupPrefabPath);
        var controller = popupObj.GetComponent<DataLinkTransferConfirmController>();
        controller.Initialize(dataLinkResult, loginController);
    }

    public void OpenDeleteStoneConfirmPopup(DataLinkResult dataLinkResult)
    {
        // This and the final-confirm popup below only open their prefab and pass the result on;
        // the controllers take it from there.
        var popupObj = CustomStackPopupManager.Instance.Open(DeleteStoneConfirmPopupPrefabPath);
        var controller = popupObj.GetComponent<DataLinkDeleteStoneConfirmController>();
        controller.Initialize(dataLinkResult);
    }

    public void OpenTransferFinalConfirmPopup(DataLinkResult dataLinkResult)
    {
        var popupObj = CustomStackPopupManager.Instance.Open(TransferFinalConfirmPopupPrefabPath);
        var controller = popupObj.GetComponent<DataLinkTransferFinalConfirmController>();
        controller.Initialize(dataLinkResult);
    }
    #endregion

    //--------------------------------------------------------------------------------------
    // Exit Process
    //
    // API完了時のUIクローズ処理
    #region Exit Process

    // ログイン成功時のメッセージ表示と引数付きコールバック実行処理
    public void ExitSuccess(DataLinkUIMessageType messageType, DataLinkResult dataLinkResult)
    {
        // For example, Transfered gets the FinishLoginTransfer text, so an OK popup is shown, and
        // pressing OK runs the callback and then goes to the title. None matches no case, so the
        // message stays empty and the callback runs at once without any popup.
        string exitMessage = string.Empty;
        logger.Debug("Exit Success: " + messageType.ToString());
        switch (messageType)
        {
            case DataLinkUIMessageType.Logined:
                exitMessage = Localizer.Translate(DataLink.FinishLogin);
                break;

            case DataLinkUIMessageType.Logouted:
                exitMessage = Localizer.Translate(DataLink.FinishLogout);
                break;

            case DataLinkUIMessageType.Transfered:
                exitMessage = Localizer.Translate(DataLink.FinishLoginTransfer);
                break;
        }

        // メッセージがなければ固定のコールバック処理を呼び出して終了する
        // 通常タイトルからの連携処理のケースを想定
        if(string.IsNullOrEmpty(exitMessage))
        {
            ExecExitCallback(dataLinkResult);
            if(messageType == DataLinkUIMessageType.Transfered)
            {
                GoToTitle();
            }
            return;
        }

        // 連携完了ポップアップはスクロールしていくのでポップアップも終了させる処理を組み込んでいく

        var popup = CustomStackPopupManager.Instance.OpenCommonPopup();
        // The callback runs before any popup is closed or the scene changes. This way the caller
        // reacts while the popup stack is still in place.
        popup.Initialize(exitMessage, new PopupButton(Common.Ok, () => {
            
            ExecExitCallback(dataLinkResult);

            if(messageType == DataLinkUIMessageType.Transfered)
            {
                // 引き継ぎが成功したならゲームを最初から
                GoToTitle();
            }
            else if(messageType == DataLinkUIMessageType.Logined || 
        	        messageType == DataLinkUIMessageType.Logouted)
            {
                // ログイン、引き継ぎメニュー以外の場合はすべてのポップアップを削除し、元の画面に戻る
                CustomStackPopupManager.Instance.CloseAll();
            }
            else
            {
                CustomStackPopupManager.Instance.Close();
            }
        }));
    }

    // ログインエラー時のメッセージ表示と引数付きコールバック実行処理
    public void ExitError(DataLinkResult dataLinkResult)
    {
        string exitMessage = string.Empty;
        logger.Debug("Exit Error: " + dataLinkResult.Error.ToString());
        // ApiError turns the server error code into its message. Any other type, including None,
        // falls to default and gets an empty message, so the callback runs with no popup.
        switch (dataLinkResult.Error)
        {
            case DataLinkErrorType.LoginError:
                exitMessage = Localizer.Translate(DataLink.ErrorLogin);
                break;

            case DataLinkErrorType.GameServiceLoginError:
                // This message is filled in with the service's display name, such as the platform
                // service taken from the result.
                exitMessage = Localizer.Translate(DataLink.ErrorGameServiceLogin, DataLinkUtil.GetServiceName(dataLinkResult.ServiceType));
                break;

            case DataLinkErrorType.LogoutError:
                exitMessage = Localizer.Translate(DataLink.ErrorLogout);
                break;

            case DataLinkErrorType.ServiceIdMismatchError:
                exitMessage = Localizer.Translate(DataLink.ErrorSerivceIdMismatch);
                break;

            case DataLinkErrorType.RennotoIdMaintenanceError:
                exitMessage = Localizer.Translate(DataLink.ErrorRennotoIdMaintenance);
                break;
            case DataLinkErrorType.ApiError:
                exitMessage = DataLinkUtil.GetErrorCodeMessage(dataLinkResult.ErrorCode);
                break;

            default:
                exitMessage = string.Empty;
                break;
        }

        // メッセージがなければ固定のコールバック処理を呼び出して終了する
        // 通常タイトルからの連携処理のケースを想定
        if(string.IsNullOrEmpty(exitMessage))
        {
            ExecExitCallback(dataLinkResult);
            return;
        }

        // APIエラー時は必ずUIを閉じる
        var popup = CustomStackPopupManager.Instance.OpenCommonPopup();
        popup.Initialize(exitMessage, new PopupButton(Common.Ok, () => {
            // Closing first means the callback sees the popup stack without the error message on
            // top.
            CustomStackPopupManager.Instance.Close();
            ExecExitCallback(dataLinkResult);
        }));
    }
    #endregion

    //--------------------------------------------------------------------------------------
    // Privates

    private void PlatformDataLink(Action<DataLinkResult> callback)
    {
        // iOS ならGameCenter , Android ならGPGS
        DataLinkServiceType serviceType;
        // The editor is treated like iOS, so tests in the editor take the GameCenter path.
        if(Platform.IsIos() || Platform.IsEditor())
        {
            serviceType = DataLinkServiceType.GameCenter;
        }
        else
        {
            serviceType = DataLinkServiceType.Gpgs;
        }

        // まずはステータスを取得して、連携済みなら何もせずに終わる
        DataLinkActivateStatus activateStatus = DataLinkActivateStatus.Default;
        // 保存しているアクティベートの状態を確認
        activateStatus = (DataLinkActivateStatus)Enum.ToObject(typeof(DataLinkActivateStatus), PlayerPrefsUtil.GetInt(PrefKey.DATALINK_ACTIVATE_STATUS, 0));
        // The saved activate status comes from PlayerPrefs, and the read falls back to 0 when the
        // key has never been saved.
        logger.Debug("ActivateStatus: " + activateStatus);

        // When the status request fails, its error result is passed straight on. OpenLoginPopup
        // then routes it to ExitError.
        DataLinkManager.Instance.LinkStatus(result => {
            if(result.Error != DataLinkErrorType.None)
            {
                // ステータス取得に失敗したら通常通りの起動処理にもどす
                callback.Invoke(result);
                return;
            }

            Peldaria.DataLink dataLinkStatus = DataLinkUtil.GetDataLinkStatus(serviceType, result.DataLinkStatus);

            // 保存情報が status:0 のとき以外はそのまま連携処理を行う
            if(activateStatus == DataLinkActivateStatus.Default)
            {
                // ユーザに選択した状態で連携するか聞く
                string serviceName = DataLinkUtil.GetServiceName(serviceType);
                // The user is asked only while the saved status is Default. Either answer is saved
                // through SavePrefsActivateStatus, so the question is not asked again at later
                // launches.
                var popup = CustomStackPopupManager.Instance.OpenCommonPopup();
                popup.Initialize(Localizer.Translate(DataLink.ConfirmPlatformLink, serviceName),
                    new PopupButton(Common.No, () => {
                        // 選択しない場合は次からのアプリ起動時には聞かない
                        DataLinkManager.Instance.SavePrefsActivateStatus(DataLinkActivateStatus.Ignore);
                        CustomStackPopupManager.Instance.Close();
                        // Choosing No passes on the unchanged status result, so the caller
                        // continues as if no link had been attempted.
                        callback.Invoke(result);

                    }),
                    new PopupButton(Common.Yes, () => {
                        // 選択する場合は次からのアプリ起動時には聞かない
                        DataLinkManager.Instance.SavePrefsActivateStatus(DataLinkActivateStatus.Activate);

                        CustomStackPopupManager.Instance.Close();

                        // 再度ステータスを見に行く 
                        PlatformDataLinkProcess(serviceType, result.DataLinkStatus, linkResult => {
                            // 保存しているステータス ⇒ dataLinkResultで上書きする
                            linkResult.DataLinkStatus.data_links = Jalvezo.Common.User.Instance.DataLinkStatuses;
                            callback.Invoke(linkResult);
                        });
                    })
                );
            }
            else if(dataLinkStatus != null)
            {
                // 保存情報が status:0 以外のとき
                // 未連携以外なら通常Platform連携処理を行う
                PlatformDataLinkProcess(serviceType, result.DataLinkStatus, linkResult => {
                    callback.Invoke(linkResult);
                });
            }
            else
            {
                // Service未連携ならすぐに帰る
                callback.Invoke(result);
            }
        });
    }

    // データ引継ぎチェック処理
    private void PlatformDataLinkProcess(DataLinkServiceType serviceType, DataLinkStatusResponse linkStatusResponse, Action<DataLinkResult> callback)
    {
        // Game_Center/Google_PlayServices
        Peldaria.DataLink dataLinkStatus = DataLinkUtil.GetDataLinkStatus(serviceType, linkStatusResponse);
        // The entry for this service is taken from the status response before linking and passed
        // to Link.
        DataLinkManager.Instance.Link(serviceType, result => {
            // 上書きしておかないとゲストのステータス情報になる
            result.DataLinkStatus = linkStatusResponse;

            if(result.Error != DataLinkErrorType.None)
            {
                // 連携エラー
                callback.Invoke(result);
                return;
            }

            // 引き継ぎ情報あり
            if(DataLinkManager.Instance.CanTransferOptions(serviceType, result.Options))
            {
                // When the transfer popup opens, the callback is not invoked. In OpenLoginPopup
                // this means the login popup is not opened on this path.
                OpenTransferConfirmPopup(result);
            }
            else
            {
                // 引き継ぎ情報なしならそのまま終了
                callback.Invoke(result);
            }
        }, dataLinkStatus);
    }

    // コールバックメソッド実行
    private void ExecExitCallback(DataLinkResult result = null)
    {
        // The field is not cleared after it is called. A later ExitSuccess or ExitError with no
        // new flow started reaches the same callback again.
        if(exitCallback != null)
        {
            exitCallback(result);
        }
    }

    // タイトルへ遷移する
    private void GoToTitle()
    {
        // The scene change is requested first, and the fade-out event for all background music is
        // posted right after it.
        SceneManager.GotoScene(SceneName.Title);

        // BGM停止
        SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Bgm.System.StopAllFadeOut);
    }
}
