/*
 * Runs the multiplayer quest UI. Init connects the chat controller and chat view to the
 * multiplayer puzzle controller, and the auto-skill dialog opens through Toast with the
 * multiplayer prefab. Each turn change plays either a your-turn effect or another player's turn
 * effect, with its own sound. Init must run before NextTurn, because multiPuzzleCtrl is set there.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

/// <summary>
/// マルチ用クエストUIコントローラ
/// </summary>
public class QuestMultiUICtrl : QuestUICtrl
{
    private static readonly string AutoSkillDialogPrefabPath = "Default/Prefabs/Quest/UI/MultiAutoSkillDialog";
    /// <summary>チャットコントローラー</summary>
    [SerializeField, ObjectLabel("マルチ用チャットコントローラー", typeof(QuestMultiUIChatController))]
    private QuestMultiUIChatController chatController;
    public QuestMultiUIChatController ChatController { get { return chatController; } }

    /// <summary>切断プレイヤーの管理クラス</summary>
    [SerializeField]
    private QuestMultiUIDisconnectPlayerCtrl disconPlayerCtrl;

    private QuestMultiPuzzleCtrl multiPuzzleCtrl;

    public override void Init()
    {
        base.Init();

        multiPuzzleCtrl = puzzleCtrl as QuestMultiPuzzleCtrl;
        // Chat is set up only when a chat controller is assigned and the puzzle controller is the
        // multiplayer type.
        if (chatController != null && multiPuzzleCtrl != null) {
            chatController.Init(multiPuzzleCtrl);
            QuestMultiUIChatViewController.Instance.Init(multiPuzzleCtrl, thumbnailController, mainContainer.gameObject);
        }
    }

    /// <summary>マルチクエスト用のオートスキルダイアログをオープンする</summary>
    public override void OpenAutoSkillDialog(System.Action openHandler, System.Action closeHandler)
    {
        // While disconnected, no dialog opens and neither handler is called.
        if(!PhotonService.Instance.HasConnected) {
            return;
        }
        Toast.Open(AutoSkillDialogPrefabPath, obj => {
            // The dialog is initialized before openHandler runs, and the close callback clears
            // IsDakenScreen before closeHandler runs.
            QuestMultiUIAutoSkillDialog uiAutoSkillDialog = obj.GetComponent<QuestMultiUIAutoSkillDialog>();
            uiAutoSkillDialog.Init(puzzleCtrl);
            if(openHandler != null) {
                openHandler();
            }
        }, () => {
            IsDakenScreen = false;
            if(closeHandler != null) {
                closeHandler();
            }
        }, true, null);
        Toast.Instance.HideMask();
    }

    public void ActivateDisconnectPlayerView(PhotonPlayer[] initialPlayers)
    {
        disconPlayerCtrl.Activate(initialPlayers);
    }
    
    /// <summary>
    /// ターンオーナーの順番通知
    /// </summary>
    public override void NextTurn(System.Action handler)
    {
        PhotonPlayer nextTurnOwner = multiPuzzleCtrl.CalcTurnOwner();
        // Turn owners are compared by Photon ID, and for another player's turn that player's
        // number is passed to the effect.
        if(PhotonService.Instance.Myself.ID == nextTurnOwner.ID)
        {
            QuestEffectManager.Instance.UIMultiYourTurnEffect(this.mainContainer.gameObject, Vector3.zero, handler);
            SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayMyTurn);
        }
        else
        {
            QuestEffectManager.Instance.UIMultiNPTurnEffect(this.mainContainer.gameObject, Vector3.zero, handler,
                multiPuzzleCtrl.GetPlayerNumber(nextTurnOwner));
            SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayNextTurn);
        }
    }
}
