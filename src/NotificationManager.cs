/*
 * Lazily created singleton. On Initialize it registers its handler as the plugin's remote
 * notification callback and logs the plugin's installation data. The handler only logs the
 * reported app state; its switch takes no action for "active", "inactive" or any other value.
 */
using UnityEngine;
using Jackpot;

public class NotificationManager
{
    private static NotificationManager instance;

    private Jackpot.ILogger logger;

    private NotificationManager()
    {
        this.logger = Jackpot.Logger.Get<NotificationManager>();
    }

    public static NotificationManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NotificationManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 初期化前に呼ばないと反応しない
    /// </summary>
    public void Initialize()
    {
        // Assigning the callback replaces whatever handler the plugin object held before.
        PwPluginObject.Instance.ReceivedRemoteNotificationCallback = this.OnReceivedRemoteNotification;
        this.logger.Debug(PwPluginObject.Instance.Binding.GetParseInstallationData());
    }

    private void OnReceivedRemoteNotification(string appState)
    {
        logger.Debug("appState:" + appState);
        switch (appState)
        {
            case "active":
                // アプリ起動中のnotification取得
                break;
            case "inactive":
                // アプリ起動時のnotification取得（未使用）
                break;
            default:
                break;
        }
    }
}
