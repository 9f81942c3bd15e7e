/*
 * Popup view wrapping a CustomUIWebView. Initialize stores the URL, the message callback and
 * optional default headers. OnOpen shows the web view, attaches its event handlers and loads the
 * URL, and OnClose detaches the handlers and hides the view. Only the message event does real
 * work, forwarding the page's text to the callback, while the load events just log.
 */
using System;
using System.Collections.Generic;
using Jackpot;
using Jackpot.Web;
using Jalvezo.Common;
using UnityEngine;

public class WebViewPopupView : BaseSceneController
{
    [SerializeField] private CustomUIWebView uiWebView = null;

    private UILabel currentTitleLabel = null;
    private Action<string> receiveMessageCallback = null;
    private string url = null;
    private Dictionary<string, string> headersDict;

    private Jackpot.ILogger logger;

    public void Initialize(string url, Action<string> receiveMessageCallback, Dictionary<string, string> headersDict)
    {
        Log("Initialize");

        this.url = url;
        this.receiveMessageCallback = receiveMessageCallback;
        this.headersDict = headersDict;

        // A null header set skips SetDefaultHeaders entirely.
        uiWebView.Initialize();

        if (headersDict != null)
        {
            uiWebView.SetDefaultHeaders(headersDict);
        }
    }

    public void OnOpen()
    {
        Log("OnOpen");
        uiWebView.Visible = true;

        // Handlers are attached on each open and removed on each close, which keeps each handler
        // attached once per open.
        AddWebViewCallback();
        uiWebView.LoadUrl(url);

        Log("Load Url:" + url);
    }

    public void OnClose()
    {
        Log("OnClose");

        RemoveWebViewCallback();
        uiWebView.Visible = false;
    }

    public void OnClickClose()
    {
        Log("OnClickClose");
        // Goes through the manager so that its popup stack entry is closed too, not just this
        // view.
        WebViewManager.Instance.Close();
    }

    private void OnStartLoad(object sender, WebEventArgs e)
    {
        Log("OnStartLoad");
    }

    private void OnSuccessLoad(object sender, WebEventArgs e)
    {
        Log("OnSuccessLoad");
    }

    private void OnFailureLoad(object sender, WebEventArgs e)
    {
        Log("OnFailureLoad");
    }

    private void OnReceiveMessage(object sender, MessageEventArgs e)
    {
        Log("OnReceiveMessage: " + e.Message);

        // Null when Initialize was not called or was given no callback; the message is then only
        // logged.
        if (receiveMessageCallback != null)
        {
            receiveMessageCallback(e.Message);
        }
    }

    private void Log(string msg)
    {
        logger.Debug("[WEB] " + msg);
    }

    private void Awake()
    {
        logger = Jackpot.Logger.Get<WebViewPopupView>();
        // Hidden until OnOpen. The logger is also created here, so Log works only after Awake.
        uiWebView.Visible = false;
    }

    private void AddWebViewCallback()
    {
        Log("Add WebView Callback");
        uiWebView.OnStartLoad += OnStartLoad;
        uiWebView.OnSuccessLoad += OnSuccessLoad;
        uiWebView.OnFailureLoad += OnFailureLoad;
        uiWebView.OnReceiveMessage += OnReceiveMessage;
    }

    private void RemoveWebViewCallback()
    {
        Log("Remove WebView Callback");
        uiWebView.OnStartLoad -= OnStartLoad;
        uiWebView.OnSuccessLoad -= OnSuccessLoad;
        uiWebView.OnFailureLoad -= OnFailureLoad;
        uiWebView.OnReceiveMessage -= OnReceiveMessage;
    }
}
