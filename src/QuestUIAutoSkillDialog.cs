/*
 * Fills the auto-skill dialog: one item per party character, taken in order, plus headers for the
 * friend slot and the current party page. The friend header reads PersonalFriend only when every
 * listed unit has auto skill enabled, and Help otherwise.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using UnityEngine;

public class QuestUIAutoSkillDialog : MonoBehaviour {
    [SerializeField][ObjectLabel("リストアイテムの制御コンポーネント", typeof(QuestUIAutoSkillDialogItem))] protected List<QuestUIAutoSkillDialogItem> items;
    [SerializeField][ObjectLabel("パーティ番号表示ラベル", typeof(LocalizeLabel))] protected LocalizeLabel partyHeaderLabel = null;
    [SerializeField][ObjectLabel("フレンド/助っ人表示ラベル", typeof(LocalizeLabel))] private LocalizeLabel friendHeaderLabel = null;
    
    public virtual void Init(QuestPuzzleCtrl puzzleControleer) {
        bool isAutoFriend = true;
        // Indexes CharacterUnits by item position, so there must be at least as many units as
        // items.
        for (int i = 0; i < this.items.Count; ++i) {
            this.items[i].Init(puzzleControleer.UnitCtrl.CharacterUnits[i]);
            if (!puzzleControleer.UnitCtrl.CharacterUnits[i].Data.IsEnableAutoSkill) {
                isAutoFriend = false;
            }
        }
        var text = isAutoFriend ? DictionaryKeys.QuestPrior.PersonalFriend : DictionaryKeys.QuestPrior.Help;
        friendHeaderLabel.SetText(Peldaria.Localizer.Translate(text));
        partyHeaderLabel.Translate(DictionaryKeys.Quest.Party, User.Instance.PersonInfo.CurrentParty.page_id);
    }
}
