public static class ChatConfig
{
    /// <summary> Keyvalueストアに登録するJWTを取得するためのURI保存キー名</summary>
    public static readonly string WebSocketUriKey = "WebSocketUri";

    public static readonly string AppCodeCacheKey = "AppCode";

    /// <summary> 再接続間隔(s) </summary>
    public static readonly float ReconnectInterval = 5f;
    
    /// <summary> 取得済み発言数が上限に達した時に取得する発言数 </summary>
    public static readonly int MaxTalkListNum = 50;

    /// <summary> 取得済み誘いワールドチャット発言数が上限に達した時に取得する発言数 </summary>
    public static readonly int MaxInviteListNum = 20;
}
