/*
 * Manages the header and footer overlay that persists across scenes. OnAwake keeps the object
 * alive between loads, registers it as the Hud scene and copies the SceneManager header and footer
 * visibility flags. OnReloadScene reapplies those flags by activating or deactivating the
 * controllers' objects. The public methods forward badge, scene name and refresh requests to the
 * header and footer controllers.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;

using UnityEngine;

/// <summary>
/// HUDシーン管理コントローラー
/// </summary>
public class HudSceneController : BaseSceneController {

    public void SetEnableHeader(bool enabled) {
        headerController.gameObject.SetActive(enabled);
    }

    public void SetEnableFooter(bool enabled) {
        footerController.gameObject.SetActive(enabled);
    }

    public void SetSceneName(string sceneName) {
        footerController.UpdateSceneName(sceneName);
    }

    public void UpdateHeader() {
        this.headerController.UpdateHeader();
    }

    public void UpdateFooter() {
        // Only the gacha badge is refreshed here; the friend and mission badges change through
        // their own switch methods.
        this.footerController.UpdateGachaBadge();
    }

	/// <summary>
	/// フレンドのバッヂを表示非表示切り替え
	/// </summary>
	/// <param name="visibleBadge">If set to <c>true</c> visible badge.</param>
	public void SwitchFriendRequestBadge(bool visibleBadge){
		this.footerController.SwitchFriendRequestBadge(visibleBadge);
	}

	/// <summary>
	/// ミッションのバッヂを表示非表示切り替え
	/// </summary>
	/// <param name="visibleBadge">If set to <c>true</c> visible badge.</param>
	public void SwitchMissionBadge(bool visibleBadge){
		this.footerController.SwitchMissionBadge(visibleBadge);
	}

	/// <summary>
	/// ガチャのバッヂの期限を設定
	/// </summary>
	/// <param name="badgeEndAt">終わり</param>
	public void SetGachaBadgeEndAt(long badgeEndAt) {
    footerController.SetGachaBadgeEndAt(badgeEndAt);

	}

	#region pvt

	/// <summary>
	/// ヘッダーの制御コンポーネント
	/// </summary>
	[SerializeField, ObjectLabel("ヘッダーの制御コンポーネント", typeof(HeaderController))]
	private HeaderController headerController;

	/// <summary>
	/// フッターの制御コンポーネント
	/// </summary>
	[SerializeField, ObjectLabel("フッターの制御コンポーネント", typeof(FooterController))]
	private FooterController footerController;

	#endregion

    protected override void OnAwake() {
        DontDestroyOnLoad();
        RegisterScene(SceneName.Hud);
        IsShowHeader = SceneManager.IsShowHeader;
        IsShowFooter = SceneManager.IsShowFooter;
    }

    protected override void OnStart() {
        // The footer starts with the name of the currently loaded level.
        footerController.UpdateSceneName(Application.loadedLevelName);
        headerController.UpdateHeader();
    }
    
    protected override void OnReloadScene() {
        SetEnableHeader(SceneManager.IsShowHeader);
        SetEnableFooter(SceneManager.IsShowFooter);
        // The exp balloon is closed before the header is refreshed, both here and when a modal is
        // resumed.
        this.headerController.CloseExpBalloon();
        this.headerController.UpdateHeader();
    }

    protected override void OnResumeModal() {
        this.headerController.CloseExpBalloon();
        this.headerController.UpdateHeader();
    }

	protected override void OnResume ()
	{
        // On resume, an unsigned server timestamp request is sent with an empty success callback
        // and system errors ignored, so nothing here uses the result.
        ApiRequest.CallUnsignedIgnoreSystemError<ServerTimestampResponse>(null, response =>{}, null, true);
	}
}
