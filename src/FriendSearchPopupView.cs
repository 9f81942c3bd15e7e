/*
 * Popup for finding a player by ID. OnOpen shows the player's own ID and clears the input, and the
 * search button passes the raw input to FriendCommand, which validates it. OnOpen must run before
 * a search, since it sets the command.
 */
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// プレイヤーIDから検索のポップアップにおける操作すべてを記載
/// </summary>
public class FriendSearchPopupView : MonoBehaviour
{
    [SerializeField]
    private UILabel playerIdLabel;

    [SerializeField]
    private PwUIInput inputIdLabel;

    private FriendCommand command;

    public void OnOpen(FriendCommand command)
    {
        this.command = command;
        playerIdLabel.text = command.GetPlayerId();
        inputIdLabel.Value = string.Empty;
    }

    public void OnclickCopy()
    {
        // Uses the label text set in OnOpen, so this shares the player's own ID.
        Jackpot.Social.Invitation.SocialInvitation.ShareViaOther(playerIdLabel.text);
    }

    /// <summary>
    /// 検索実施
    /// </summary>
    public void OnClickSearch()
    {
        command.RequestSearchPersonById(inputIdLabel.Value);
    }

    /// <summary>
    /// ポップアップクローズ
    /// </summary>
    public void OnClickClose()
    {
        CustomStackPopupManager.Instance.Close();
    }
}
