/*
 * Fills the multiplayer auto-skill dialog. Row i shows character unit i and the number of the
 * player who first owned that turn slot, and the local player's row is flagged.
 */
using DictionaryKeys = Jalvezo.Common.DictionaryKeys;
using PhotonService = Jalvezo.Common.PhotonService;
using Peldaria;

/// <summary>
/// マルチ用オートスキル確認ダイアログ
/// </summary>
public class QuestMultiUIAutoSkillDialog : QuestUIAutoSkillDialog
{
    public override void Init(QuestPuzzleCtrl puzzleController)
    {
        partyHeaderLabel.SetText(DictionaryKeys.Quest.MultiParty.Translate());
        QuestMultiPuzzleCtrl multiPuzzleController = puzzleController as QuestMultiPuzzleCtrl;
        // InitialTurnOwnerList and CharacterUnits must each hold at least items.Count entries.
        for (int i = 0; i < items.Count; ++i)
        {
            PhotonPlayer player = multiPuzzleController.InitialTurnOwnerList[i];
            items[i].Init(multiPuzzleController.UnitCtrl.CharacterUnits[i]);
            items[i].SetPlayerNumber(multiPuzzleController.GetPlayerNumber(player), player.ID == PhotonService.Instance.Myself.ID);
        }
    }
}
