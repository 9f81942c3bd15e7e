/*
 * Helpers for the data-link flow. They produce localized service names, a map of which services
 * are linked from the server status, and the link entry for one service. They also serialize
 * transfer options to JSON and map API error codes to callbacks and localized messages.
 * CreateOptionsJsonString supplies the "options" value for DataLinkApiRequest.LoginAfterTransfer,
 * and CreateApiErrorCodeCallback builds a dictionary of the type that method's onError parameter
 * takes. No method keeps state.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Peldaria;
using Jalvezo;
using Jalvezo.Common;

/// <summary>
/// データ引継ぐユーティリティ
/// </summary>
public static class DataLinkUtil
{
    /// <summary>
    /// サービス名を取得
    /// </summary>
    /// <param name="serviceType">サービスの種類</param>
    public static string GetServiceName(DataLinkServiceType serviceType)
    {
        // Any service type not listed in the switch returns an empty string.
        var serviceName = string.Empty;
        switch (serviceType)
        {
            case DataLinkServiceType.Facebook:
                serviceName = Peldaria.Localizer.Translate(DictionaryKeys.Common.Facebook);
                break;
            case DataLinkServiceType.RennoToID:
                serviceName = Peldaria.Localizer.Translate(DictionaryKeys.Common.RennotoId);
                break;
            case DataLinkServiceType.GameCenter:
                serviceName = Peldaria.Localizer.Translate(DictionaryKeys.Common.GameCenter);
                break;
            case DataLinkServiceType.Gpgs:
                serviceName = Peldaria.Localizer.Translate(DictionaryKeys.Common.Gpgs);
                break;
            // None is given the same localized name as GameCenter.
            case DataLinkServiceType.None:
                serviceName = Peldaria.Localizer.Translate(DictionaryKeys.Common.GameCenter);
                break;
        }
        return serviceName;
    }

    /// <summary>
    /// 提供データを見てどのサービスが連携を取ったかを出力する
    /// </summary>
    /// <returns>サービスの種類とtrue/falseのデータ</returns>
    /// <param name="dataLinkStatus">Data link status.</param>
    public static Dictionary<DataLinkServiceType, bool> CreateLinkedStatusDict(DataLinkStatusResponse dataLinkStatus)
    {
        // All four services are added as false first, so every key exists even when the server
        // reports no links.
        var linkedStatusDict = new Dictionary<DataLinkServiceType, bool>();
        linkedStatusDict.Add(DataLinkServiceType.GameCenter, false);
        linkedStatusDict.Add(DataLinkServiceType.Gpgs, false);
        linkedStatusDict.Add(DataLinkServiceType.Facebook, false);
        linkedStatusDict.Add(DataLinkServiceType.RennoToID, false);

        foreach (var item in dataLinkStatus.data_links)
        {
            // The indexer overwrites the value, so duplicate entries are harmless, and a service
            // type outside the four adds a new key. Example: entries for Gpgs and Facebook set
            // those two to true and leave GameCenter and RennoToID false.
            linkedStatusDict[(DataLinkServiceType)item.service_type] = true;
        }

        // An invalid RennotoID overrides any link the server reported for it.
        if (!dataLinkStatus.is_valid_rennoto_id)
        {
            // RennotoIDが有効でない場合はKlabIDはfalse
            linkedStatusDict[DataLinkServiceType.RennoToID] = false;
        }
        // Each of the four services always appears in the result.
        return linkedStatusDict;
    }

    /// <summary>
    /// サービスの選択から、連携している内容を取得する
    /// </summary>
    /// <param name="serviceType"></param>
    /// <param name="response"></param>
    /// <returns></returns>
    public static Peldaria.DataLink GetDataLinkStatus(DataLinkServiceType serviceType ,DataLinkStatusResponse response)
    {
        // List.Find returns null when no entry has that service type, so callers must handle a
        // missing link.
        return response.data_links.Find(x => serviceType == (DataLinkServiceType)x.service_type);
    }

    /// <summary>
    /// オプションのリストを元にてサーバに送付するjson形式のstring データを作る処理
    /// </summary>
    /// <returns>"options" : "[{"name":"option_key_1","value":"option_value_1"},{"name":"option_key_2","value":"option_val_2"},{"name":"option_key_3","value":"option_value_3"}]",</returns>
    /// <param name="options">オプションのリスト</param>
    public static string CreateOptionsJsonString(List<Option> options)
    {
        var data = new List<Dictionary<string, object>>();
        // Options must not be null. An empty list produces the JSON string "[]".
        options.ForEach(delegate(Option option)
        {
            data.Add(option.Serialize());
        });

        // Each element is the dictionary from Option.Serialize, kept in list order.
        return Json.Serialize(data);
    }

    /// <summary>
    /// ApiErrorCodeごとにコールバックを登録しているDictionaryを返す
    /// </summary>
    public static Dictionary<ErrorCode, System.Action> CreateApiErrorCodeCallback(System.Action<ErrorCode> callback)
    {
        // Each entry captures its own code, so a single callback can tell which error occurred.
        // Codes not in this dictionary go to the global error handler in LoginAfterTransfer.
        return new Dictionary<ErrorCode, System.Action>()
        {
            { ErrorCode.DATA_LINK_ERROR,                    () => { callback(ErrorCode.DATA_LINK_ERROR); } }, 
            { ErrorCode.AUTH_INFO_NOT_FOUND,                () => { callback(ErrorCode.AUTH_INFO_NOT_FOUND); } },
            { ErrorCode.DATA_LINK_INCONSISTENT,             () => { callback(ErrorCode.DATA_LINK_INCONSISTENT); } },
            { ErrorCode.DATA_LINK_INVALID_OPTION_SELECT,    () => { callback(ErrorCode.DATA_LINK_INVALID_OPTION_SELECT); } },
            { ErrorCode.RENNOTO_ID_INVALID_PARAMETER,          () => { callback(ErrorCode.RENNOTO_ID_INVALID_PARAMETER); } },
            { ErrorCode.RENNOTO_ID_DATA_NOT_FOUND,             () => { callback(ErrorCode.RENNOTO_ID_DATA_NOT_FOUND); } },
            { ErrorCode.RENNOTO_ID_DATA_ALREADY_EXIST,         () => { callback(ErrorCode.RENNOTO_ID_DATA_ALREADY_EXIST); } },
            { ErrorCode.RENNOTO_ID_ASSOCIATED_OTHER_USER,      () => { callback(ErrorCode.RENNOTO_ID_ASSOCIATED_OTHER_USER); } },
            { ErrorCode.RENNOTO_ID_REFRESH_TOKEN_IS_EXPIRED,   () => { callback(ErrorCode.RENNOTO_ID_REFRESH_TOKEN_IS_EXPIRED); } },
            { ErrorCode.RENNOTO_ID_INVALID_IN_GAME_USER_ID,    () => { callback(ErrorCode.RENNOTO_ID_INVALID_IN_GAME_USER_ID); } },
            { ErrorCode.RENNOTO_ID_SERVER_ERROR,               () => { callback(ErrorCode.RENNOTO_ID_SERVER_ERROR); } },
            { ErrorCode.RENNOTO_ID_UNKNOWN_ERROR,              () => { callback(ErrorCode.RENNOTO_ID_UNKNOWN_ERROR); } },
            { ErrorCode.RENNOTO_ID_OTHER_ACCOUNT_LINKED,       () => { callback(ErrorCode.RENNOTO_ID_OTHER_ACCOUNT_LINKED); } },
        };
    }

    /// <summary>
    /// ErrorCodeのメッセージを辞書キーから取得
    /// </summary>
    public static string GetErrorCodeMessage(ErrorCode errorCode)
    {
        // Codes not covered by the switch return an empty string.
        string message = string.Empty;
        switch (errorCode)
        {
            case ErrorCode.DATA_LINK_ERROR:
            case ErrorCode.AUTH_INFO_NOT_FOUND:
            case ErrorCode.DATA_LINK_INVALID_OPTION_SELECT:
            case ErrorCode.RENNOTO_ID_INVALID_PARAMETER:
            case ErrorCode.RENNOTO_ID_DATA_NOT_FOUND:
            case ErrorCode.RENNOTO_ID_DATA_ALREADY_EXIST:
            case ErrorCode.RENNOTO_ID_ASSOCIATED_OTHER_USER:
            case ErrorCode.RENNOTO_ID_REFRESH_TOKEN_IS_EXPIRED:
            case ErrorCode.RENNOTO_ID_INVALID_IN_GAME_USER_ID:
            case ErrorCode.RENNOTO_ID_UNKNOWN_ERROR:
                // These codes share one message, formatted with the numeric error code so the user
                // can report it.
                message = Peldaria.Localizer.Translate(DictionaryKeys.DataLink.ErrorCommon, (int)errorCode);
                break;

            case ErrorCode.DATA_LINK_INCONSISTENT:
                // DATA_LINK_INCONSISTENT gets a dedicated message and does not include the code
                // number.
                message = Peldaria.Localizer.Translate(DictionaryKeys.DataLink.ErrorLock);
                break;

            case ErrorCode.RENNOTO_ID_SERVER_ERROR:
                // RENNOTO_ID_SERVER_ERROR gets its own message, with no error code.
                message = Peldaria.Localizer.Translate(DictionaryKeys.DataLink.ErrorRennotoIdMaintenance);
                break;
            
            case ErrorCode.RENNOTO_ID_OTHER_ACCOUNT_LINKED:
                // This message, like the common one, is formatted with the numeric code.
                message = Peldaria.Localizer.Translate(DictionaryKeys.DataLink.ErrorRennotoIdOtherAccountLinked, (int)errorCode);
                break;
        }
        return message;
    }
}
