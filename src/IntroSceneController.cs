/*
 * Boots the app from the intro scene. It caps the frame rate at 30, turns logging off and
 * initializes the ad, platform, game service, plugin and notification services. It then makes sure
 * a client database is ready before waiting out any fade and moving to the title scene.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

using System.Collections;

/// <summary>
/// タイトルのシーン管理コントローラー
/// </summary>
public class IntroSceneController : BaseSceneController {

    private ILogger logger;

    protected override void OnAwake() {

        Application.targetFrameRate = 30;
    }

    protected override void OnStart() {
        Jackpot.Logger.SetLogLevel(LogLevel.Off);
        ResourceManager.EnsureCreation();

        Ad.Initialize();
        Jackpot.PlatformMessage.PlatformMessageSetting.Init<SocialPlatformMessageReceiver>();

        GameServiceManager.Instance.Initialize();
        PwPluginObject.Instance.Initialize();

        NotificationManager.Instance.Initialize();
        RemoveDecryptedSqliteManager.Instance.Initialize();

        // 有効なDBがあるかチェック
        if (ClientDbFileSystem.ExistsValidEncryptedDB() && PlayerPrefsUtil.GetString(PrefKey.CURRENT_API_VERSION, string.Empty).Equals(ApiDictionary.Version)) {
            ClientDbDownloader.ExecDecrypt(()=>{
                GotoNextScene();
            });
        }
        else {
            ApiRequest.CallUnsigned<GetMasterVersionResponse>(null, (args) => 
            {
                var masterVersion = new GetMasterVersionResponse(args);
                ClientDbDownloader.Exec(()=>
                {
					PlayerPrefsUtil.SetString(PrefKey.CURRENT_API_VERSION, ApiDictionary.Version);
                    GotoNextScene();
                },true,masterVersion.version);
            });
        }
    }

    private void GotoNextScene()
    {
        StartCoroutine(WaitFadeRoutine(()=>{
            SceneManager.GotoScene(SceneName.Title);
        }));
    }

    private IEnumerator WaitFadeRoutine(System.Action callback)
    {
        while(FadeManager.Instance.IsFade)
        {
            yield return null;
        }
        callback();
    }
}
