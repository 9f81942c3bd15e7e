/*
 * Assembles the footer. Awake creates the view model and command, hands the command to the view
 * and the view model to the button controller, and publishes the frame object statically. Its
 * public methods let other code report the current scene and drive the Home and gacha badges. None
 * of them work before Awake has created the command.
 */
using Peldaria;
using UnityEngine;

public class FooterController : MonoBehaviour
{
    [SerializeField, ObjectLabel("View", typeof(FooterView))]
    private FooterView view;

    [SerializeField, ObjectLabel("ボタンの表示制御コンポーネント", typeof(FooterButtonViewController))]
    private FooterButtonViewController buttonViewController;

    [SerializeField, ObjectLabel("フッターの領域定義オブジェクト", typeof(GameObject))]
    private GameObject frameObject;

    private FooterViewModel viewModel;
    private FooterCommand command;

    /// <summary>
    /// Static so that code without a footer reference can reach the frame. Each Awake overwrites
    /// it, and it is null until the first one runs.
    /// </summary>
    private static GameObject footerFrameObject;
    public static GameObject FooterFrameObject { get { return FooterController.footerFrameObject; } }

    private bool visibleFriendRequestBadge;
    private bool visibleMissionBadge;

    /// <summary>
    /// Compared directly with DateUtil.Now; it stays 0 until SetGachaBadgeEndAt is called.
    /// </summary>
    private long gachaBadgeEndAt;

    public void UpdateSceneName(string nextSceneName)
    {
        this.command.UpdateSceneName(nextSceneName);
    }

    public void SwitchFriendRequestBadge(bool visibleBadge)
    {
        this.visibleFriendRequestBadge = visibleBadge;
        // Home's badge stands for two sources, so it is recomputed as an OR. With friend requests
        // false and missions true it stays shown; it hides only when both flags are false.
        this.buttonViewController.HomeButton.SwitchBadge(this.visibleFriendRequestBadge || this.visibleMissionBadge);
    }

    public void SwitchMissionBadge(bool visibleBadge)
    {
        this.visibleMissionBadge = visibleBadge;
        this.buttonViewController.HomeButton.SwitchBadge(this.visibleFriendRequestBadge || this.visibleMissionBadge);
    }

    public void SetGachaBadgeEndAt(long badgeEndAt)
    {
        this.gachaBadgeEndAt = badgeEndAt;
        this.UpdateGachaBadge();
    }

    public void UpdateGachaBadge()
    {
        // Evaluated only when called. Nothing here re-checks the time, so the badge stays lit past
        // the end until UpdateGachaBadge runs again.
        this.buttonViewController.GachaButton.SwitchBadge(DateUtil.Now < this.gachaBadgeEndAt);
    }

    private void Awake()
    {
        this.viewModel = new FooterViewModel();
        this.command = new FooterCommand(this.viewModel);

        // The command and the button controller must share this one view model instance, so it is
        // created before both Init calls.
        this.view.Init(this.command);
        this.buttonViewController.Init(this.viewModel);

        footerFrameObject = this.frameObject;
    }
}
