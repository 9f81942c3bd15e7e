/*
 * Holds the room model and four bindable values that the views subscribe to. SetPlayers sorts the
 * room's players by Photon id into a new list and then republishes the players, the characters and
 * the start type. Add, remove and update change Room.Players and then call SetPlayers. The
 * countdown value is set separately through UpdateRemainSec.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using System.Collections.Generic;
using System.Linq;

public class MultiRoomViewModel
{
    private BindableList<MultiRoomPlayer> players;
    private BindableList<MultiCharacter> characters;
    private BindableObject<QuestMultiRoom.StartType> startType;
    private BindableObject<int> remainSec;

    public MultiRoomViewModel(QuestMultiRoom room)
    {
        Room = room;

        players = new BindableList<MultiRoomPlayer>(room.Players);
        characters = new BindableList<MultiCharacter>();
        startType = new BindableObject<QuestMultiRoom.StartType>(QuestMultiRoom.StartType.Start);
        // -1 means no countdown; the footer ignores values that are not positive, and the party
        // selector disables its arrows at one or below.
        remainSec = new BindableObject<int>(-1);
    }

    #region Bind

    public void BindPlayers(System.EventHandler<ListChangedEventArgs<MultiRoomPlayer>> binder)
    {
        players.Bind(binder);
    }

    public void BindCharacters(System.EventHandler<ListChangedEventArgs<MultiCharacter>> binder)
    {
        characters.Bind(binder);
    }

    public void BindStartType(System.EventHandler<PropertyChangedEventArgs<QuestMultiRoom.StartType>> binder)
    {
        startType.Bind(binder);
    }

    public void BindRemainSec(System.EventHandler<PropertyChangedEventArgs<int>> binder)
    {
        remainSec.Bind(binder);
    }
    #endregion

    public QuestMultiRoom Room { get; private set; }

    public void SetPlayers(List<MultiRoomPlayer> players)
    {
        // Room.Players is replaced by a new list sorted by PhotonId: ids 3,1,2 give 1,2,3.
        this.Room.Players = players.OrderBy(p => p.PhotonId).ToList();
        this.players.Edit(players);
        // Characters and start type are read from the room after its player list is replaced.
        characters.Edit(this.Room.Characters);
        startType.Value = this.Room.QuestStartType;
    }

    public void AddPlayer(MultiRoomPlayer player)
    {
        this.Room.Players.Add(player);
        SetPlayers(this.Room.Players);
    }

    public void RemovePlayer(MultiRoomPlayer player)
    {
        // Removes every entry with the same PersonId; if there is none, the list is republished
        // unchanged.
        this.Room.Players.RemoveAll(p => p.PersonId == player.PersonId);
        SetPlayers(this.Room.Players);
    }

    /// <summary>
    /// PersonIdが同じプレイヤーを書き換え
    /// </summary>
    public void UpdatePlayer(MultiRoomPlayer player)
    {
        // The player must already be in the list: FindIndex returns -1 otherwise, and the
        // assignment then throws.
        var index = this.Room.Players.FindIndex(p => p.PersonId == player.PersonId);
        this.Room.Players[index] = player;
        SetPlayers(this.Room.Players);
    }

    public void UpdateRemainSec(int remainSec)
    {
        this.remainSec.Value = remainSec;
    }
}
