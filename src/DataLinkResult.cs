using System.Collections.Generic;
using Peldaria;
using Jackpot.Accounts;

/// <summary>
/// データ引継ぎ結果
/// </summary>
public class DataLinkResult
{
    /// <summary>
    /// A default result means no error and error code 0.
    /// </summary>
    public DataLinkResult()
    {
        Error = DataLinkErrorType.None;
        ErrorCode = 0;
    }

    /// <summary>
    /// Used for a failed transfer. The error code defaults to 0 when only the error kind is known.
    /// </summary>
    public DataLinkResult(DataLinkErrorType error, ErrorCode errorCode = 0)
    {
        Error = error;
        ErrorCode = errorCode;
    }

    /// <summary>
    /// 選択したサービスの種類
    /// </summary>
    /// <value>サービスの種類</value>
    public DataLinkServiceType ServiceType { get; set; }

    /// <summary>
    /// データ引継ぎ中に起こったエラー
    /// </summary>
    /// <value>エラー種類</value>
    public DataLinkErrorType Error { get; set; }

    /// <summary>
    /// APIエラーコード
    /// </summary>
    /// <value>エラーコード</value>
    public ErrorCode ErrorCode { get; set; }

    /// <summary>
    /// データ引継ぎを選択したアカウントのID
    /// </summary>
    /// <value>アカウントのID</value>
    public string Id { get; set; }

    /// <summary>
    /// サーバに送るオプション情報
    /// </summary>
    /// <value>引継ぎオプションのリスト</value>
    public List<Option> Options { get; set; }
    
    /// <summary>
    /// データ引継ぎされるアカウントの購入済みジェムの数
    /// </summary>
    /// <value>購入済みジェムの数</value>
    public int CurrentPurchasedStone { get; set; }
    
    /// <summary>
    /// データ引継ぎされるアカウントのFacebookの結果
    /// </summary>
    /// <value>FacebookResultInstance</value>
    public FacebookResult Facebook { get; set; }

    /// <summary>
    /// DataLinkStatusResponseのインスタンス
    /// </summary>
    /// <value>DataLinkStatusResponseのインスタンス</value>
    public DataLinkStatusResponse DataLinkStatus { get; set; }
}
