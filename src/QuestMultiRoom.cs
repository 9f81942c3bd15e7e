/*
 * Holds the state of a multiplayer quest room with up to four players, built around a room
 * property that supplies the room code. The start state comes from the player list: fewer than two
 * players cannot start, all non-owners ready gives a normal start, and anything else gives a
 * forced start. Characters is recomputed on every read from that state, so it always matches the
 * current players and readiness.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalvezo.Common;

public class QuestMultiRoom 
{
    public enum StartType 
	{
		Impossibility,
		Start,
		ForceStart
	}

    private const int MaxRoomPlayerCount = 4;

    private List<Peldaria.MultiCharacter> characters;
    private PhotonRoomProperty roomProperty;

    public QuestMultiRoom(PhotonRoomProperty roomProperty) {
        this.roomProperty = roomProperty;
        // The constant sets only the starting capacity; nothing here stops the lists from growing
        // past four.
        this.Players = new List<MultiRoomPlayer>(MaxRoomPlayerCount);
        this.characters = new List<Peldaria.MultiCharacter>(MaxRoomPlayerCount);
    }

    public int Code {
        get { return this.roomProperty.RoomCode; }
    }

    public List<MultiRoomPlayer> Players { get; set; }

    public MultiRoomPlayer Owner {
        // First throws if no player is flagged as room owner.
        get { return Players.First(p => p.IsRoomOwner); }
    }

    public List<Peldaria.MultiCharacter> Characters {
        get {
            if (QuestStartType == StartType.Impossibility) {
                this.characters = GetOwnerMainCharaOnly();
            }
            else {
                this.characters = GatherCharacter();
            }

            return characters;
        }
    }

    public StartType QuestStartType {
        get {
            if(Players.Count <= 1) {
                return StartType.Impossibility;
            }

            // The owner counts as ready even when its ready flag is false.
            if (Players.All(player => player.IsReady || player.IsRoomOwner)) {
                return StartType.Start;
            }

            return StartType.ForceStart;
        }
    }

    public bool CanStart {
        get {
            return QuestStartType != StartType.Impossibility;
        }
    }

    private List<Peldaria.MultiCharacter> GatherCharacter() {
		List<IEnumerator<Peldaria.MultiCharacter>> enumerators = new List<IEnumerator<Peldaria.MultiCharacter>>();
		foreach (var player in this.Players) {
			enumerators.Add(player.GetCharacterEnumerator());
		}

		var slotCharacters = new List<Peldaria.MultiCharacter>();
		// Four slots are filled round-robin across the players: with 2 players the slots take A1,
		// B1, A2, B2, and with 3 players A1, B1, C1, A2. A player whose enumerator runs out leaves
		// null in its slot. The modulo is never by zero here, because Characters only calls this
		// once there are at least two players.
		for (var i = 0; i < 4; i++) {
			var mpEnumerator = enumerators[(i % enumerators.Count)];

			Peldaria.MultiCharacter character = (mpEnumerator.MoveNext()) ? mpEnumerator.Current : null;
			slotCharacters.Add(character);
		}
		return slotCharacters;
    }

    private List<Peldaria.MultiCharacter> GetOwnerMainCharaOnly() {
        // With too few players, only the owner's Chara1 is returned, in a one-element list.
        return new List<Peldaria.MultiCharacter> { Players.First(p => p.IsRoomOwner).Chara1 };
    }
}
