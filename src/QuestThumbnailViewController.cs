/*
 * Owns the row of QuestThumbnailController instances for the party and routes taps and panel
 * pickups to them. CreateThumbnails must run first, since every other method walks or indexes the
 * thumbnails list it builds. A tap on a thumbnail reaches OpenSkillUseConfirm, which checks the
 * puzzle controller's skill flags, pauses the puzzle and opens the matching confirm dialog. The
 * dialog's close action unpauses the puzzle again. ShowGetPanelEffect flies a pickup effect to a
 * unit's thumbnail and adds the panels only when it lands.
 */
using System;
using System.Collections.Generic;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class QuestThumbnailViewController : MonoBehaviour {

    // EffectFlyTime秒かけてサムネイルへエフェクトが飛んでいく
    private static readonly float EffectFlyTime = 0.4f;

    // サムネイルの配置開始位置のX座標
    private static readonly float ThumbnailBeginOffsetX = -230;
    // サムネイルの配置のY間隔座標
    private static readonly float ThumbnailPositionY = 45;
    // サムネイルのX間隔座標
    private static readonly float ThumbnailOffsetX = 154;
    // サムネイルPNGの中心位置調整ずれ
    private static readonly Vector3 PanelGetEffectOffset = new Vector3(41, 28, 0);

    protected QuestPuzzleCtrl puzzleController;
    private List<QuestThumbnailController> thumbnails;

    public void Init(QuestPuzzleCtrl puzzleController) {
        this.puzzleController = puzzleController;
    }

    /// <summary>
    /// Returns the positions in the same order as the thumbnails, which follows the character list
    /// given to CreateThumbnails.
    /// </summary>
    public List<Vector3> GetThumnbnailPositions() {
        var list = new List<Vector3>();

        foreach(var thumnbnail in thumbnails) {
            var pos = Unity.GetNGUIScreenPosition(thumnbnail.GetComponent<UIRect>(), 640f);
            list.Add(pos);
        }

        return list;
    }

    /// <summary>
    /// Places thumbnails in a row at y 45, starting at x -230 and stepping 154; four characters
    /// land at -230, -76, 78 and 232. Each thumbnail reports its taps to OpenSkillUseConfirm.
    /// </summary>
    public void CreateThumbnails(List<QuestCharacterUnit> characters, GameObject parent) {
        thumbnails = new List<QuestThumbnailController>();
        
        float startPositionX = ThumbnailBeginOffsetX; 
        foreach(QuestCharacterUnit character in characters) {
            QuestThumbnailController thumbnail = QuestThumbnailController.Create(character, parent, startPositionX, ThumbnailPositionY, OpenSkillUseConfirm);
            thumbnails.Add(thumbnail);

            startPositionX += ThumbnailOffsetX;
        }
    }
    
    public void SetPlayerNumbers(PhotonPlayer[] turnOwnerList) {
        var puzzle = puzzleController.GetComponent<QuestMultiPuzzleCtrl>();
        // Indexes exactly four entries, so both turnOwnerList and thumbnails need at least four
        // elements, matched by position.
        for (int i = 0; i < 4; i++) {
            var player = turnOwnerList[i];
            thumbnails[i].SetPlayerNumber(
                puzzle.GetPlayerNumber(player),
                player.ID == PhotonService.Instance.Myself.ID);
        }
    }
    
    public void SetAutoUI(PhotonPlayer[] turnOwnerList) {
        var puzzle = puzzleController.GetComponent<QuestMultiPuzzleCtrl>();
        for (int i = 0; i < 4; i++) {
            PhotonPlayer player = turnOwnerList[i];
            thumbnails[i].SetAutoUI(puzzle.IsAuto(player));
        }
    }

    // 指定されたプレイヤーのサムネイルまでパネル回収エフェクトを飛ばす
    public void ShowGetPanelEffect(int panelCount, GameObject target, Vector3 targetNguiPosition, GameObject effectParent) {
        GameObject effectObject = QuestEffectManager.Instance.UIChargeSkillEffect(effectParent);
        effectObject.transform.localPosition = targetNguiPosition;
    
        QuestThumbnailController targetThumbnail = null;
        foreach (var thumbnail in thumbnails) {
            // Matches on the unit's game object, and the first thumbnail that matches is used.
            if (thumbnail.Unit.gameObject.Equals(target)) {
                targetThumbnail = thumbnail;
                break;
            }
        }
        
        SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayManaBurstCharge);
        // The panels are added only in the completion callback, so PanelCount and any gauge-max
        // effect lag the pickup by EffectFlyTime (0.4 seconds).
        TransitionManager.Instance.MoveTo(effectObject.gameObject, Unity.GetNGUIScreenPosition(targetThumbnail.GetComponent<UIWidget>(), 640f) + PanelGetEffectOffset, EffectFlyTime, () => {
            targetThumbnail.SkillCharge(panelCount);
            SoundManager.Instance.PostEvent(SoundEvents.Se.Quest.Common.PlayManaBurstGaugeUp);
        }); 
    }
    
    public QuestThumbnailController FindByCharacterUnit(QuestCharacterUnit unit) {
        foreach (var thumbnail in thumbnails) {
            if (thumbnail.Unit.Equals(unit)) {
                return thumbnail;
            }
        }
        
        // Null when no thumbnail is bound to the unit.
        return null;
    }
    
    public List<int> GetSkillCount() {
        List<int> list = new List<int>();
        foreach (var thumb in thumbnails) {
            list.Add(thumb.PanelCount);
        }
            
        return list;
    }

    public void UpdateTurnThumbnail() {
        foreach (var thumbnail in thumbnails) {
            thumbnail.UpdateTurn();
        }
    }

    public void SetThumbnailTurnViewDefaul() {
        foreach (var thumbnail in thumbnails) {
            thumbnail.SetTurnViewDefault();
        }
    }

    /// <summary>
    /// サムネイル内のアクションスキルアイコン押下時に表示される確認ダイアログを開く
    /// </summary>
    /// <param name="unit">表示するスキルUIを持つキャラ</param>
    /// <param name="panelCount">表示するスキルUIを持つキャラのパネル回収数</param>
    public virtual void OpenSkillUseConfirm(QuestThumbnailController thumbnail, QuestCharacterUnit unit, int panelCount) {
        
        //アクションスキルゲージタップ時にスキル押下をブロード
        if (!this.puzzleController.EnabledActionSkill) {
            return;
        }
        QuestEventHandler.Instance.Invoke(QuestEventHandler.EventType.OpenActionSkillDialog);

        //アクションスキル関係の確認ダイアログ
        if (!this.puzzleController.CanUseSkill) {
            return;
        }
        this.puzzleController.Pause = true;
        this.OpenSkillUseConfirm(unit, panelCount);
    }

    /// <summary>
    /// The default close action unpauses the puzzle, balancing the pause set by the caller.
    /// </summary>
    protected void OpenSkillUseConfirm(QuestCharacterUnit unit, int panelCount, Action closeEvent = null) {
        if (closeEvent == null) {
            closeEvent = () => {
                this.puzzleController.Pause = false;
            };
        }
        // Picks one of three dialogs. Stunned or sealed units get the blocked form. Too few
        // panels, for example 9 of 10, gets the not-ready form. Otherwise, for example 10 of 10,
        // the dialog's confirm action invokes the skill and closes the dialog.
        if (unit.Data.IsSeal || unit.Data.IsStun) {
            // スタン、または封印
            QuestUISkillConfirmDialog.Open(unit, panelCount, true, closeEvent);
        } else if (unit.Data.ActionSkillTriggerCount > panelCount) {
            // パネル回収数
            QuestUISkillConfirmDialog.Open(unit, panelCount, false, closeEvent);
        } else {
            QuestUISkillConfirmDialog.Open(unit, () => {
                this.puzzleController.InvokeSkill(unit);
                QuestUISkillConfirmDialog.Close();
            }, null, closeEvent);
        }
    }
}
