/*
 * Lazily created singleton that opens web pages inside a stacked popup. Each public entry point
 * builds a URL and a header set, then the private Open creates the popup. It hands the URL, the
 * headers and this manager's message handler to WebViewPopupView, and the view loads the page once
 * the popup reports it opened. Pages opened by id or refund URL get only the platform header,
 * while announcement and gacha pages get signed headers tied to the user. Messages sent back from
 * the page are parsed as command=argument and can close the popup, change scene or start a contact
 * mail.
 */
using System;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;

public class WebViewManager
{
    private WebViewManager()
    {
        logger = Jackpot.Logger.Get<WebViewManager>();
    }

    private static readonly string XUserIdKey = "X-USER-ID";
    private static readonly string XRequestSignatureKey = "X-SIGNATURE";
    private static readonly string XRequestIdKey = "X-REQUEST-ID";
    private static readonly string XAppVersionKey = "X-APP-VERSION";
    private static readonly string XPlatformKey = "X-PLATFORM";
    private static readonly string XLanguageKey = "X-LANGUAGE";

    // String.FormatのフォーマットがDictに入るのは困るためそのままの文字列にする
    private static readonly string AnnounceUrlFormat = ApiDictHelper.GetPath<PersonAnnounceResponse>() + "?updated_at={0}";
    /// <summary>
    /// Query values are filled by string.Format in OpenGachaContent: the gacha id first, the master
    /// version second.
    /// </summary>
    private static readonly string GachaContentUrlFormat = ApiDictHelper.GetPath<GachaContentsResponse>() + "?gacha_id={0}&updated_at={1}";

    private static readonly string UrlScheme = "https";
    /// <summary>
    /// The language query is fixed in this path, unlike the X-LANGUAGE header sent with signed
    /// requests.
    /// </summary>
    private static readonly string UrlPathFormat = "/webview/show?id={0}&lang=ja";

    private const string PopupPrefabPath = "Default/Prefabs/UI/Common/WebViewPopup";

    private static WebViewManager instance;
    /// <summary>
    /// Holds the most recently opened view, which is the one Close acts on.
    /// </summary>
    private WebViewPopupView popupView;
    private Jackpot.ILogger logger;

    public static WebViewManager Instance
    {
        get
        {
            // On first access Initialize runs right after creation and registers the server host
            // and the two store URLs as allowed.
            if (instance == null)
            {
                instance = new WebViewManager();
                instance.Initialize();
            }

            return instance;
        }
    }

    public void Initialize()
    {
        logger.Debug("WebViewManager Initialize start");

        Jackpot.Web.Config.AddAllowingUrl(
            UrlScheme + "://" + APIConfig.ServerHost + "/",
            new string[] {
                "http://store.apple.com/",
                "https://play.google.com/",
            });
    }

    public static string GetWebViewUrl(string webViewId)
    {
        // For example, help_top gives the path /webview/show?id=help_top&lang=ja, which
        // ApiDictHelper joins to the https scheme.
        string url = ApiDictHelper.GetUrlFromSchemeAndPath(UrlScheme, string.Format(UrlPathFormat, webViewId));
        return url;
    }

    // URL以外のhashヘッダーの取得
    public static Dictionary<string, string> GetHeaderDictionary()
    {
        var headersDict = new Dictionary<string, string>
        {
            { XPlatformKey, AuthUtil.PlatformCode.ToString() },
        };

        return headersDict;
    }

    /// <summary>
    /// 返金ページを開く
    /// OpenWebviewは使わず直接URLが記載されているURLを指定する
    /// </summary>
    public void OpenRefundUrl(string refundUrl, Action<UnityEngine.GameObject> onClose = null)
    {
        var url = refundUrl;
        var headersDict = GetHeaderDictionary();
        Open(url, headersDict, onClose, "Default/Prefabs/UI/Common/RefundWebViewPopup");
    }

    public void Open(string webViewId, Action<UnityEngine.GameObject> onClose = null, string prefabPath = null)
    {
        string url = GetWebViewUrl(webViewId);
        var headersDict = GetHeaderDictionary();
        Open(url, headersDict, onClose, prefabPath);
    }

    /// <summary>
    /// お知らせ一覧の表示
    /// </summary>
    public void OpenAnnounce()
    {
        // The master version fills the updated_at query.
        var url = string.Format(AnnounceUrlFormat, User.Instance.MasterVersion);
        Open(url, GetSignatureHeaders(url));
    }

    /// <summary>
    /// お知らせ詳細の表示
    /// uri_pathに添え字は含めない
    /// e.g. "/people/announces/82977"
    /// </summary>
    public void OpenAnnounceDetail(string announceUrl)
    {
        var url = ApiDictHelper.GetUrlFromSchemeAndPath(UrlScheme, announceUrl);
        Open(url, GetSignatureHeaders(url));
    }

    /// <summary>
    /// ガチャ排出内容の表示
    /// </summary>
    public void OpenGachaContent(int gachaId)
    {
        var masterVer = User.Instance.MasterVersion;
        var url = string.Format(GachaContentUrlFormat, gachaId, masterVer);
        Open(url, GetSignatureHeaders(url));
    }

    /// <summary>
    /// Hides the view and detaches its callbacks before removing the popup from the stack.
    /// </summary>
    public void Close()
    {
        popupView.OnClose();
        CustomStackPopupManager.Instance.Close();
    }

    public void Log(string msg)
    {
        logger.Debug("[WEB] " + msg);
    }

    private void OnReceiveMessage(string message)
    {
        Log("receive message: " + message);

        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        try
        {
            // The format is command=argument, so Scene=Home splits into Scene and Home. A command
            // that needs an argument but arrives without one fails on index 1 and ends in the
            // catch, as does an empty command.
            var originalArgs = message.Split('=');
            if (string.IsNullOrEmpty(originalArgs[0]))
            {
                // An empty command is turned into an exception so it shares the parse-error log.
                throw new Exception();
            }

            switch (originalArgs[0])
            {
                case "Scene":
                    // Each navigating command closes the popup, which detaches the view's
                    // callbacks, before switching scene. The mail commands leave the popup open.
                    Close();
                    SceneManager.GotoSceneAsync(originalArgs[1]);
                    break;
                case "SceneWithMenuSet":
                    Close();
                    SceneManager.GotoSceneWithMenuSetAsync(originalArgs[1]);
                    break;
                case "Close":
                    Close();
                    break;
                case "GachaSelect":
                    Close();
                    SceneManager.GotoScene(SceneName.GachaSelect, GachaSelectSceneController.CreateParam(originalArgs[1]));
                    break;
                case "ContactUsMailA":
                    ContactUsMail.CreateMailA(originalArgs[1]);
                    break;
                case "ContactUsMailB":
                    ContactUsMail.CreateMailB(originalArgs[1]);
                    break;
                default:
                    Log("reseive message is not setting.");
                    break;
            }
        }
        catch
        {
            Log("OnReseiveMessage: message parse error.");
        }
    }

    public Dictionary<string, string> GetSignatureHeaders(string url)
    {
        // A fresh request id is created per call and signed together with the session key, the URL
        // and an empty body. The id goes out in X-REQUEST-ID alongside the signature.
        var requestId = new Jackpot.Accounts.RequestId();
        var sessionKey = Jackpot.Accounts.SessionKey.Resolve();
        var requestSignature = Jackpot.Accounts.RequestSignature.Create(sessionKey, url, requestId, string.Empty);

        return new Dictionary<string, string>
        {
            { XUserIdKey, User.Instance.PersonId.ToString() },
            { XAppVersionKey, BundleInfo.BundleVersion },
            { XPlatformKey, AuthUtil.PlatformCode.ToString() },
            { XRequestIdKey, requestId.ToString() },
            { XLanguageKey, User.Instance.Language.ToString() },
            { XRequestSignatureKey, requestSignature.ToString() },
        };
    }

    private void Open(string url, Dictionary<string, string> headersDict, Action<UnityEngine.GameObject> onClose = null, string prefabPath = null)
    {
        // Falls back to the default prefab when none is given. The open callback calls OnOpen,
        // which loads the URL that Initialize below stores, and the last callback routes to Close.
        popupView = CustomStackPopupManager.Instance.Open(prefabPath ?? PopupPrefabPath,
            go =>
            {
                go.GetComponent<WebViewPopupView>().OnOpen();
            },
            onClose ?? null,
            () =>
            {
                Close();
            }
        ).GetComponent<WebViewPopupView>();

        popupView.Initialize(url, OnReceiveMessage, headersDict);
    }
}
