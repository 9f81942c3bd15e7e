/*
 * A friend list row with a cheer button whose enabled state and caption follow IsAlreadySent.
 * Pressing it asks the current friend list scene's command to send cheer points to this row's
 * person.
 */
using Jalvezo.Common;
using UnityEngine;

public class FriendListRowView : FriendListRowViewBase
{
    [SerializeField]
    private ButtonAction button;

    [SerializeField]
    private LocalizeLabel buttonTextLabel;

    public bool IsAlreadySent
    {
        get
        {
            return this.isAlreadySent;
        }

        set
        {
            this.isAlreadySent = value;
            this.SetButtonState();
        }
    }

    /// <summary>
    /// Starts true, but the button is refreshed only from the setter. Until IsAlreadySent is
    /// assigned, the row shows whatever the prefab has.
    /// </summary>
    private bool isAlreadySent = true;

    private void SetButtonState()
    {
        this.button.Enabled = !this.isAlreadySent;
        if (this.isAlreadySent)
        {
            this.buttonTextLabel.Translate(DictionaryKeys.Friend.AlreadyCheer);
        }
        else
        {
            this.buttonTextLabel.Translate(DictionaryKeys.Friend.Cheer);
        }
    }

    public void OnClickActionButton()
    {
        // Goes through the static FriendListSceneController.Instance, so that scene's OnStart must
        // already have created Command.
        FriendListSceneController.Instance.Command.RequestSendCp(this.Person);
    }
}
