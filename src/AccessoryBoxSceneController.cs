/*
 * Builds the accessory box scene: it creates one view model, hands it to the views, then creates
 * the command that fills it. The views are initialized before the command so their bindings are in
 * place when the lists are first filled.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class AccessoryBoxSceneController : ModalSceneController {
    [SerializeField]
    private AccessoryBoxGridView gridView;
    [SerializeField]
    private AccessoryBoxHeaderView headerView;
    [SerializeField]
    private AccessoryBoxFooterView footerView;
    [SerializeField]
    private AccessorySaleConfirmBottomView confirmView;

    public static AccessoryBoxSceneController Instance { get; private set; }
    public AccessoryBoxCommand Command { get; private set; }

    protected override void OnAwake() {
        SceneManager.IsReadyFadeIn = true;
        IsShowHeader = false;
        // Set during Awake, so other components can find the scene through Instance.
        Instance = this;
    }

    protected override void OnStart() {
        var boxVM = new AccessoryBoxViewModel();
        gridView.Initialize(boxVM);
        headerView.Initialize(boxVM);
        footerView.Initialize();
        confirmView.Initialize(boxVM);
        Command = new AccessoryBoxCommand(boxVM);
        Command.InitAccessories(User.Instance.Accessories);
    }

    public void OpenConfrimView() {
        confirmView.Open();
    }

    protected override void OnEscape() {
        // Escape closes the sale confirmation first; otherwise it works like the back button.
        if (confirmView.IsOpen) {
            confirmView.OnCancelBtn();
        } else {
            footerView.OnBackBtn();
        }
    }
}
