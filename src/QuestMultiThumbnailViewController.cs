/*
 * Opens the skill confirmation dialog in a multiplayer quest. It fires the dialog event, returns
 * when skills cannot be used, pauses the puzzle, and disables the use button when the unit's turn
 * owner is another player.
 */
using Peldaria;
using Jalvezo.Common;

/// <summary>
/// クエスト中にキャラクターアイコンを表示するパネルのハンドル
/// </summary>
public class QuestMultiThumbnailViewController : QuestThumbnailViewController
{
    /// <summary>
    /// スキル使用時の確認ダイアログを開く
    /// </summary>
    public override void OpenSkillUseConfirm(QuestThumbnailController thumbnail,
        QuestCharacterUnit unit, int panelCount)
    {
        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.OpenActionSkillDialog);

        var multiPuzzleController = puzzleController as QuestMultiPuzzleCtrl;

        if(!multiPuzzleController.CanUseSkill)
        {
            return;
        }

        multiPuzzleController.Pause = true;
        int charaUnitPlayerIndex = multiPuzzleController.UnitCtrl.CharacterUnits.IndexOf(unit);
        System.Action onCloseHandler = () => {
            // The close handler resumes the puzzle only while the network timer is waiting on the
            // master or the turn owner; otherwise the puzzle stays paused.
            if (multiPuzzleController.netTimer.isWaitingMaster == true ||
                multiPuzzleController.netTimer.isWaitingOwner == true)
            {
                puzzleController.Pause = false;
            }
        };
        OpenSkillUseConfirm(unit, panelCount, onCloseHandler);
        // turnOwnerList is indexed by the unit's position in CharacterUnits, so unit i belongs to
        // the player at index i.
        if(multiPuzzleController.turnOwnerList[charaUnitPlayerIndex].ID  
            != PhotonService.Instance.Myself.ID)
        {
            QuestUISkillConfirmDialog.Instance.DisableUseSkill(panelCount,
                DictionaryKeys.Quest.MultiCanNotUseSkill.Translate());
        }
    }
}
