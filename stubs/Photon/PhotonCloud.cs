// Stand-in for the Photon cloud (the game's room server): rooms, their players and properties held
// in memory in this process. The client API (NetworkingPeer) reads and changes it; a room can also
// be hosted here for a player of another client, so this process's player can find and join it.
using System;
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon
{
    public static class PhotonCloud
    {
        internal class CloudPlayer
        {
            public int ID;
            public string Name;
            public Hashtable Properties = new Hashtable();
        }

        internal class CloudRoom
        {
            public string Name;
            public byte MaxPlayers;
            public bool IsOpen = true;
            public bool IsVisible = true;
            public string[] PropsListedInLobby;
            public Hashtable Properties = new Hashtable();
            public List<CloudPlayer> Players = new List<CloudPlayer>();
            public int NextActor = 1;
            public int MasterClientId;
        }

        private static readonly MsgPack.BoxingPacker packer = new MsgPack.BoxingPacker();

        /// <summary>
        /// A property value as the room's clients get it back from the server: values under keys
        /// starting with ':' (the plain ones the lobby filters by) travel as MessagePack, so their
        /// integers come back as long; the others keep their types.
        /// </summary>
        internal static object OverTheWire(object key, object value)
        {
            string s = key as string;
            if (s == null || !s.StartsWith(":") || value == null) return value;
            return packer.Unpack(packer.Pack(value));
        }

        internal static void Store(Hashtable target, Hashtable props)
        {
            if (props == null) return;
            foreach (System.Collections.DictionaryEntry e in props)
            {
                if (e.Value == null) target.Remove(e.Key);
                else target[e.Key] = OverTheWire(e.Key, e.Value);
            }
        }

        internal static Hashtable OverTheWire(Hashtable props)
        {
            Hashtable h = new Hashtable();
            foreach (System.Collections.DictionaryEntry e in props) h[e.Key] = OverTheWire(e.Key, e.Value);
            return h;
        }

        private static readonly object sync = new object();
        private static readonly Dictionary<string, CloudRoom> rooms = new Dictionary<string, CloudRoom>();

        internal static object Sync { get { return sync; } }

        internal static CloudRoom Find(string name)
        {
            CloudRoom r;
            return name != null && rooms.TryGetValue(name, out r) ? r : null;
        }

        internal static CloudRoom Create(string name, RoomOptions options)
        {
            // A name the cloud gives: 32 hex digits (the multi quest seeds its randomness from them).
            if (name == null) name = Guid.NewGuid().ToString("N");
            if (rooms.ContainsKey(name)) return null;
            CloudRoom room = new CloudRoom { Name = name };
            if (options != null)
            {
                room.MaxPlayers = options.maxPlayers;
                room.IsOpen = options.isOpen;
                room.IsVisible = options.isVisible;
                room.PropsListedInLobby = options.customRoomPropertiesForLobby;
                Store(room.Properties, options.customRoomProperties);
            }
            rooms[name] = room;
            return room;
        }

        internal static CloudPlayer AddPlayer(CloudRoom room, string name, Hashtable props)
        {
            CloudPlayer p = new CloudPlayer { ID = room.NextActor++, Name = name };
            Store(p.Properties, props);
            room.Players.Add(p);
            if (room.Players.Count == 1) room.MasterClientId = p.ID;
            return p;
        }

        /// <summary>Removes a player; an empty room is closed down, and a leaving master hands over to the lowest ID.</summary>
        internal static void RemovePlayer(CloudRoom room, int id)
        {
            room.Players.RemoveAll(p => p.ID == id);
            if (room.Players.Count == 0)
            {
                rooms.Remove(room.Name);
            }
            else if (room.MasterClientId == id)
            {
                room.MasterClientId = room.Players.Min(p => p.ID);
            }
        }

        /// <summary>
        /// The lobby's list: visible rooms whose lobby-listed properties equal every filter entry,
        /// that hold maxPlayers (when above zero), at most maxRooms of them.
        /// </summary>
        internal static List<CloudRoom> List(Hashtable filter, int maxPlayers, int maxRooms)
        {
            List<CloudRoom> list = new List<CloudRoom>();
            foreach (CloudRoom r in rooms.Values)
            {
                if (!r.IsVisible) continue;
                if (maxPlayers > 0 && r.MaxPlayers != maxPlayers) continue;
                bool match = true;
                if (filter != null)
                {
                    foreach (System.Collections.DictionaryEntry e in filter)
                    {
                        if (!object.Equals(r.Properties[e.Key], OverTheWire(e.Key, e.Value))) { match = false; break; }
                    }
                }
                if (!match) continue;
                list.Add(r);
                if (maxRooms > 0 && list.Count >= maxRooms) break;
            }
            return list;
        }

        /// <summary>
        /// Hosts a room for a player of another client (not this process's PhotonNetwork), as a
        /// friend's device would; returns the room's name. The room stays until RemoveHostedRoom.
        /// </summary>
        public static string HostRoom(string hostName, RoomOptions options, Hashtable hostProperties)
        {
            lock (sync)
            {
                CloudRoom room = Create(null, options);
                AddPlayer(room, hostName, hostProperties);
                return room.Name;
            }
        }

        /// <summary>A player of another client joins a room, as a friend's device would; returns its actor ID.</summary>
        public static int JoinRoom(string roomName, string playerName, Hashtable properties)
        {
            lock (sync)
            {
                return AddPlayer(Find(roomName), playerName, properties).ID;
            }
        }

        public static void RemoveHostedRoom(string name)
        {
            lock (sync)
            {
                rooms.Remove(name);
            }
        }

        /// <summary>Drops every room (a fresh cloud).</summary>
        public static void Reset()
        {
            lock (sync)
            {
                rooms.Clear();
            }
        }
    }
}
