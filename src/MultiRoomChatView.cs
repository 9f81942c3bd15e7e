/*
 * Chat input for a multiplayer room: submitted text is sent through the room's Photon command and
 * the field is cleared. It watches the room's player list, and once the local player is marked
 * ready it greys the background sprite and hides the input. While the player is not ready, the
 * white sprite and the input are shown.
 */
using Jalvezo.Common;
using Jalvezo.Extensions;

public class MultiRoomChatView : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    UISprite sprite;

    [UnityEngine.SerializeField]
    PwUIInput input;

    MultiRoomPhotonCommand photonCommand;
    int myselfPersonId;

    readonly static UnityEngine.Color EnableColor = Colors.Base.White;
    readonly static UnityEngine.Color DisableColor = Colors.Base.Disable;

    public void Initialize(MultiRoomPhotonCommand command, int myselfPersonId, MultiRoomViewModel viewModel)
    {
        photonCommand = command;
        this.myselfPersonId = myselfPersonId;
        viewModel.BindPlayers(OnChangedPlayers);
    }

    public void OnSubmitInput(string text)
    {
        photonCommand.SendChatMessage(text);
        input.value = string.Empty;
    }

    void OnChangedPlayers(object sender, Jackpot.ListChangedEventArgs<MultiRoomPlayer> e)
    {
        // The sender is the bound player list, and the local player is found in it by matching
        // person id.
        var players = sender as Jackpot.BindableList<MultiRoomPlayer>;
        var myself = players.Find(p => p.PersonId == myselfPersonId);
        sprite.color = myself.IsReady ? DisableColor : EnableColor;
        input.gameObject.SetActive(!myself.IsReady);
    }
}
