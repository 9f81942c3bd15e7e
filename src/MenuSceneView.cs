/*
 * Receives the menu button taps and forwards each one unchanged to the MenuSceneCommand given in
 * Init. No handler adds logic of its own, so any behaviour change belongs in the command.
 */
using UnityEngine;

public class MenuSceneView : MonoBehaviour
{
    #region private プロパティ
    private MenuSceneCommand command;

    #endregion

    #region public メソッド
    /// <summary>
    /// Must run before any tap handler; the handlers use command without a null check, so a tap
    /// before Init throws.
    /// </summary>
    public void Init(MenuSceneCommand command)
    {
        this.command = command;
    }
    #endregion

    //プロフィールボタンタップ
    public void OnClickProfile(){
        command.OpenProfile();
    }

    //プレゼントボックスボタンタップ
    public void OnClickPresentBox(){
        command.OpenPresentBox();
    }

    //シナリオアーカイブボタンタップ
    public void OnClickScenarioArchive(){
        command.OpenScenarioArchive();
    }

    //キャプチャボタンタップ
    public void OnClickCapture(){
        command.OpenCapture();
    }

    //入手履歴ボタンタップ
    public void OnClickPurchaseLog(){
        command.OpenPurchaseLog();
    }

    //利用規約ボタンタップ
    public void OnClickPolicy(){
        command.OpenPolicy();
    }

    //プライバシーポリシーボタンタップ
    public void OnClickPrivacyPolicy(){
        command.OpenPrivacyPolicy();
    }

    //設定ボタンタップ
    public void OnClickSetting(){
        command.OpenSetting();
    }

    /// チャットカスタマイズボタンタップ
    public void OnClickChatCustomize()
    {
        command.OpenChatCustomize();
    }

    //ヘルプボタンタップ
    public void OnClickHelp(){
        command.OpenHelp();
    }

    //クレジットボタンタップ
    public void OnClickCredit(){
        command.OpenCredit();
    }

    //著作権タップ
    public void OnClickCopyright(){
        command.OpenCopyright();
    }

    //TITLEタップ
    public void OnClickTitle(){
        // The title button goes through GoToTitle, which also stops field BGM.
        command.GoToTitle();
    }

    /// 戻るボタンタップ
    public void OnClickBack()
    {
        // Reaches the same destination as the escape key in MenuSceneController, which also calls
        // GoToHome.
        command.GoToHome();
    }
}
