/*
 * Lets the player cycle between five party pages with left and right arrows. Each change updates
 * the label and the toggle cursor, then publishes the chosen party through MultiRoomPhotonCommand.
 * Player-list edits enable the arrows while the local player is not ready. The countdown disables
 * them once it reaches one second or less.
 */
using Jackpot;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MultiRoomPartySelectView : MonoBehaviour
{
    private const string PartyNameFormat = "パーティ{0}";

    [SerializeField]
    private UILabel partyName;

    [SerializeField]
    private Jalvezo.Common.ButtonAction left;

    [SerializeField]
    private Jalvezo.Common.ButtonAction right;

    [SerializeField]
    private List<UIToggle> cursors;

    private int currentPageId;
    private MultiRoomPhotonCommand photonCommand;

    public void Initiailize(int currentPageId, MultiRoomPhotonCommand photonCommand, MultiRoomViewModel roomVM)
    {
        this.photonCommand = photonCommand;
        this.currentPageId = currentPageId;
        roomVM.BindRemainSec(OnChangedRemainSec);
        roomVM.BindPlayers(OnChangedPlayers);
        UpdateCursor();
    }

    public void OnLeft()
    {
        // The id is stepped first and then wrapped, so left from page 1 gives 0, which becomes 5.
        currentPageId = CalcCurrentPageId(--currentPageId);
        UpdateCursor();
        photonCommand.NotifyCharacterUpdate(currentPageId);
    }

    public void OnRight()
    {
        // Right from page 5 gives 6, which wraps to 1.
        currentPageId = CalcCurrentPageId(++currentPageId);
        UpdateCursor();
        photonCommand.NotifyCharacterUpdate(currentPageId);
    }

    private void UpdateCursor()
    {
        partyName.text = string.Format(PartyNameFormat, currentPageId);
        // Page ids are 1-based and the toggle list is 0-based, so the list needs at least five
        // entries.
        cursors[currentPageId - 1].value = true;
    }

    /// <summary>
    /// Wraps one step past either end of the range 1..5; values further outside are not clamped
    /// (for example, -3 becomes 5 but 9 becomes 1 only because it is above 5).
    /// </summary>
    private int CalcCurrentPageId(int pageId)
    {
        pageId = pageId < 1 ? 5 : pageId;
        pageId = pageId > 5 ? 1 : pageId;

        return pageId;
    }

    private void SwitchSelectBtn(bool isEnable, bool isColorChange)
    {
        left.IsColorChangeEable = isColorChange;
        right.IsColorChangeEable = isColorChange;

        left.Enabled = isEnable;
        right.Enabled = isEnable;
    }

    #region EventHandler

    private void OnChangedRemainSec(object sender, PropertyChangedEventArgs<int> e)
    {
        // Any value of one or less disables the arrows with colour change off, including zero and
        // negative values.
        if (e.NewValue <= 1)
        {
            SwitchSelectBtn(false, false);
        }
    }

    private void OnChangedPlayers(object sender, ListChangedEventArgs<MultiRoomPlayer> e)
    {
        if (e.KindIsAnyOf(ListChangedEventKind.Edit))
        {
            var players = sender as Jackpot.BindableList<MultiRoomPlayer>;
            var isReady = players.First(p => p.PersonId == Jalvezo.Common.User.Instance.PersonId).IsReady;

            // A ready player cannot switch party, and unreadying re-enables the arrows with colour
            // change on.
            SwitchSelectBtn(!isReady, true);
        }
    }
    #endregion
}
