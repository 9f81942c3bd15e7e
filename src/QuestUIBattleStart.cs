/*
 * Writes the wave counter for the battle-start banner: the total, the next wave and the one before
 * it.
 */
using UnityEngine;

public class QuestUIBattleStart : MonoBehaviour {
    private const string SpriteNameTmplate = "que_txt_num_";
    
    [SerializeField][ObjectLabel("全体のwave数", typeof(UILabel))] private UILabel denominatorLabel;
    [SerializeField][ObjectLabel("次のwave数", typeof(UILabel))] private UILabel moleculeLabel;
    [SerializeField][ObjectLabel("現在のwave数", typeof(UILabel))] private UILabel prevMoleculeLabel;

    public void SetNum(int deno, int mole) {
        this.denominatorLabel.text = deno.ToString();
        this.moleculeLabel.text = mole.ToString();
        // SetNum(3, 2) shows 3 as the total, 2 as the next wave and 1 as the current one.
        this.prevMoleculeLabel.text = (mole - 1).ToString();
    }
}
