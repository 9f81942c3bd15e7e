/*
 * Shows one party member's auto skill name, description and thumbnail in the auto-skill dialog,
 * with an optional player-number label.
 */
using UnityEngine;

public class QuestUIAutoSkillDialogItem : MonoBehaviour {
    [SerializeField][ObjectLabel("スキル名表示用ラベル", typeof(UILabel))] protected UILabel skillNameLabel;
    [SerializeField][ObjectLabel("スキル詳細表示用ラベル", typeof(UILabel))] protected UILabel skillDescriptionLabel;
    [SerializeField][ObjectLabel("サムネイルの表示用コンテナ", typeof(GameObject))] protected GameObject thumbnailContainer;
    [SerializeField][ObjectLabel("プレイヤーNoラベル", typeof(UILabel))] private UILabel playerNumberLabel;

    public virtual void Init(QuestCharacterUnit unit) {
        this.skillNameLabel.text = unit.Data.AutoSkill.Name;
        this.skillDescriptionLabel.text = unit.Data.AutoSkill.SkillDescription;
        // The thumbnail only displays here: detail popups are disabled and its collider is turned
        // off, so it does not take taps.
        var c = CharacterThumbnailController.Create(unit.Data.CharacterMaster, unit.Data.Job, unit.Data.PreRegistration, CharacterThumbnailController.ThumbnailType.Middle, this.thumbnailContainer, 5);
        c.DisableShowDetail();
        var b = c.GetComponent<BoxCollider>();
        b.enabled = false;
    }

    public void SetPlayerNumber(int number, bool isMine) {
        // The label is optional; items without one skip player numbers.
        if (playerNumberLabel == null) {
            return;
        }
        // For example, number 3 gives "3P", in red for the local player and white otherwise.
        playerNumberLabel.text = number.ToString() + "P";
        playerNumberLabel.color = isMine ? Color.red : Color.white;
    }
}
