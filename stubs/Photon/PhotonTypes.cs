// Stand-in for Photon Unity Networking (PUN): the value types, enums, attributes and small
// components the game names (players, rooms, room options, views, RPC targets, settings).
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>The client's own state on its way through master server, lobby and game rooms.</summary>
public enum PeerState
{
    Uninitialized,
    PeerCreated,
    Queued,
    Authenticated,
    JoinedLobby,
    DisconnectingFromMasterserver,
    ConnectingToGameserver,
    ConnectedToGameserver,
    Joining,
    Joined,
    Leaving,
    DisconnectingFromGameserver,
    ConnectingToMasterserver,
    QueuedComingFromGameserver,
    Disconnecting,
    Disconnected,
    ConnectedToMaster,
    ConnectingToNameServer,
    ConnectedToNameServer,
    DisconnectingFromNameServer,
    Authenticating,
}

public enum DisconnectCause
{
    DisconnectByServerUserLimit = StatusCode.DisconnectByServerUserLimit,
    ExceptionOnConnect = StatusCode.ExceptionOnConnect,
    DisconnectByServerTimeout = StatusCode.DisconnectByServer,
    DisconnectByServerLogic = StatusCode.DisconnectByServerLogic,
    Exception = StatusCode.Exception,
    InvalidAuthentication = ReturnCode.InvalidAuthentication,
    MaxCcuReached = ReturnCode.MaxCcuReached,
    SecurityExceptionOnConnect = StatusCode.SecurityExceptionOnConnect,
    DisconnectByClientTimeout = StatusCode.TimeoutDisconnect,
}

public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full,
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer,
}

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class AuthenticationValues
{
    public string UserId { get; set; }
    public string Token { get; set; }

    public override string ToString()
    {
        return "AuthenticationValues UserId: " + UserId;
    }
}

/// <summary>The connection settings asset (Resources/PhotonServerSettings).</summary>
public class ServerSettings : UnityEngine.Object
{
    public string ServerAddress = "127.0.0.1";
    public int ServerPort = 5055;
    public string AppID = "";
    public ConnectionProtocol Protocol = ConnectionProtocol.Udp;
}

public class TypedLobby
{
    public string Name;
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public byte maxPlayers;
    public bool isVisible = true;
    public bool isOpen = true;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby = new string[0];
}

/// <summary>A room as the lobby lists it: the lobby-listed custom properties only.</summary>
public class RoomInfo
{
    protected string nameField;
    protected byte maxPlayersField;
    protected bool openField = true;
    protected bool visibleField = true;
    protected int playerCountField;
    protected Hashtable customPropertiesField = new Hashtable();

    protected internal RoomInfo(string roomName, Hashtable properties)
    {
        nameField = roomName;
        if (properties != null) InternalCacheProperties(properties);
    }

    public string name { get { return nameField; } }
    public int playerCount { get { return playerCountField; } set { playerCountField = value; } }
    public bool removedFromList { get; internal set; }

    protected virtual int PlayerCountShown { get { return playerCountField; } }

    public virtual Hashtable customProperties { get { return customPropertiesField; } }

    public virtual bool open { get { return openField; } set { openField = value; } }
    public virtual bool visible { get { return visibleField; } set { visibleField = value; } }
    public virtual byte maxPlayers { get { return maxPlayersField; } set { maxPlayersField = value; } }

    internal static Hashtable StringKeys(Hashtable props)
    {
        Hashtable h = new Hashtable();
        foreach (System.Collections.DictionaryEntry e in props)
        {
            if (e.Key is string) h[e.Key] = e.Value;
        }
        return h;
    }

    /// <summary>Takes the byte keys as room state and the string keys as custom properties.</summary>
    protected internal void InternalCacheProperties(Hashtable props)
    {
        foreach (System.Collections.DictionaryEntry e in props)
        {
            if (!(e.Key is string))
            {
                byte k = Convert.ToByte(e.Key);
                if (k == GamePropertyKey.MaxPlayers) maxPlayersField = Convert.ToByte(e.Value);
                else if (k == GamePropertyKey.IsOpen) openField = (bool)e.Value;
                else if (k == GamePropertyKey.IsVisible) visibleField = (bool)e.Value;
                else if (k == GamePropertyKey.PlayerCount) playerCountField = Convert.ToInt32(e.Value);
                else if (k == GamePropertyKey.Removed) removedFromList = (bool)e.Value;
            }
            else if (e.Key is string)
            {
                if (e.Value == null) customPropertiesField.Remove(e.Key);
                else customPropertiesField[e.Key] = e.Value;
            }
        }
    }

    public override bool Equals(object other)
    {
        RoomInfo o = other as RoomInfo;
        return o != null && o.nameField == nameField;
    }

    public override int GetHashCode()
    {
        return nameField == null ? 0 : nameField.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("Room: '{0}' {1},{2} {3}/{4} players.", nameField, visible ? "visible" : "hidden", open ? "open" : "closed", PlayerCountShown, maxPlayers);
    }
}

/// <summary>The room this client is in: its state as the room's server reported it; changes go there.</summary>
public class Room : RoomInfo
{
    internal NetworkingPeer peer;

    public Room(string roomName, RoomOptions options) : base(roomName, null)
    {
        if (options != null)
        {
            maxPlayersField = options.maxPlayers;
            openField = options.isOpen;
            visibleField = options.isVisible;
            if (options.customRoomProperties != null) InternalCacheProperties(options.customRoomProperties);
        }
    }

    public new int playerCount
    {
        get { return peer != null ? peer.mPlayerListCopy.Length : playerCountField; }
    }

    protected override int PlayerCountShown { get { return playerCount; } }

    public override bool open
    {
        get { return openField; }
        set { SetProperty(GamePropertyKey.IsOpen, value); }
    }

    public override bool visible
    {
        get { return visibleField; }
        set { SetProperty(GamePropertyKey.IsVisible, value); }
    }

    public override byte maxPlayers
    {
        get { return maxPlayersField; }
        set { SetProperty(GamePropertyKey.MaxPlayers, value); }
    }

    private void SetProperty(byte key, object value)
    {
        Hashtable props = new Hashtable();
        props[key] = value;
        InternalCacheProperties(props);
        if (peer != null) peer.OpSetProperties(0, props);
    }

    /// <summary>Merges the properties into the room (a null value removes a key) and tells the room's server.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        Hashtable changed = StringKeys(propertiesToSet);
        InternalCacheProperties(changed);
        if (peer != null) peer.OpSetProperties(0, changed);
    }
}

public class PhotonPlayer
{
    private readonly bool local;
    private string nameField = "";
    internal NetworkingPeer peer;

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        local = isLocal;
        ID = actorID;
        nameField = name;
        customProperties = new Hashtable();
    }

    public int ID { get; internal set; }
    public bool isLocal { get { return local; } }
    public Hashtable customProperties { get; internal set; }

    public string name
    {
        get { return nameField; }
        set { nameField = value; }
    }

    public bool isMasterClient
    {
        get { return PhotonNetwork.masterClient == this; }
    }

    /// <summary>The player's name among the properties its client sends the room's server.</summary>
    internal const byte NameKey = 255;

    internal void InternalCacheProperties(Hashtable props)
    {
        foreach (System.Collections.DictionaryEntry e in props)
        {
            if (!(e.Key is string))
            {
                if (Convert.ToInt32(e.Key) == NameKey) nameField = (string)e.Value;
                continue;
            }
            if (e.Value == null) customProperties.Remove(e.Key);
            else customProperties[e.Key] = e.Value;
        }
    }

    /// <summary>Merges the properties (a null value removes a key); in a room the room's server tells its players.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        Hashtable changed = RoomInfo.StringKeys(propertiesToSet);
        InternalCacheProperties(changed);
        if (peer != null && peer.CurrentGame != null) peer.OpSetProperties(ID, changed);
    }

    public override bool Equals(object p)
    {
        PhotonPlayer o = p as PhotonPlayer;
        return o != null && o.ID == ID && o.local == local;
    }

    public override int GetHashCode()
    {
        return ID;
    }

    public static bool operator ==(PhotonPlayer a, PhotonPlayer b)
    {
        if (ReferenceEquals(a, b)) return true;
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
        return a.ID == b.ID;
    }

    public static bool operator !=(PhotonPlayer a, PhotonPlayer b)
    {
        return !(a == b);
    }

    public override string ToString()
    {
        return string.Format("#{0:00} '{1}'", ID, nameField);
    }
}

public struct PhotonMessageInfo
{
    private readonly int timeInt;
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view)
    {
        sender = player;
        timeInt = timestamp;
        photonView = view;
    }

    public double timestamp { get { return timeInt / 1000.0; } }
}

/// <summary>
/// A networked object's view: RPC calls the [PunRPC] method of that name on the components of
/// this object on the targets' clients, through the room's server (All runs here at once and is
/// sent to the others).
/// </summary>
public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;

    public PhotonPlayer owner { get { return PhotonNetwork.player; } }
    public bool isMine { get { return true; } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogError("RPC " + methodName + " needs a room");
            return;
        }
        object[] args = parameters ?? new object[0];
        bool toOthers = target == PhotonTargets.All || target == PhotonTargets.AllBuffered;
        if (toOthers) Execute(this, methodName, args, new PhotonMessageInfo(PhotonNetwork.player, Environment.TickCount, this));
        toOthers |= target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered;
        byte group = toOthers ? (byte)0 : target == PhotonTargets.MasterClient ? (byte)2 : (byte)1;
        PhotonNetwork.networkingPeer.OpRaiseEvent(NetworkingPeer.RpcEvent, new object[] { methodName, args }, group);
    }

    /// <summary>
    /// Calls the method on the view's components. A scene's view sits on the object whose
    /// components take its RPCs; when there is none that does (an RPC from another client, or a
    /// view standing alone as the blank placeholder of an unwired scene field), the live
    /// components that declare it take it.
    /// </summary>
    internal static void Execute(PhotonView view, string methodName, object[] args, PhotonMessageInfo info)
    {
        if ((view == null || !InvokeOn(view.gameObject.GetComponents<UnityEngine.MonoBehaviour>(), methodName, args, info))
            && !InvokeOn(UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>(), methodName, args, info))
        {
            Debug.LogError("no [PunRPC] method " + methodName);
        }
    }

    private static bool InvokeOn(UnityEngine.MonoBehaviour[] behaviours, string methodName, object[] args, PhotonMessageInfo info)
    {
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in behaviours)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                System.Reflection.MethodInfo m = t.GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (m == null || !m.IsDefined(typeof(PunRPC), true)) continue;
                System.Reflection.ParameterInfo[] ps = m.GetParameters();
                object[] callArgs = args;
                if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                {
                    callArgs = new object[args.Length + 1];
                    Array.Copy(args, callArgs, args.Length);
                    callArgs[args.Length] = info;
                }
                m.Invoke(mb, callArgs);
                found = true;
                break;
            }
        }
        return found;
    }
}

namespace Photon
{
    /// <summary>A MonoBehaviour that knows its PhotonView.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

/// <summary>Registers the serializers for Unity's value types with the protocol (the game sends none).</summary>
public static class CustomTypes
{
    public static bool Registered { get; private set; }

    public static void Register()
    {
        Registered = true;
    }
}

public static class PhotonExtensions
{
    /// <summary>
    /// The object's view. Scene files, which would hold the views of scene objects, are not
    /// shipped, so an object without one gets it here, as its scene would have given it.
    /// </summary>
    public static PhotonView GetPhotonView(this GameObject go)
    {
        PhotonView view = go.GetComponent<PhotonView>();
        return view != null ? view : go.AddComponent<PhotonView>();
    }

    public static bool AlmostEquals(this float target, float second, float floatDiff)
    {
        return Mathf.Abs(target - second) < floatDiff;
    }

    public static bool AlmostEquals(this Vector2 target, Vector2 second, float sqrMagnitudePrecision)
    {
        return (target - second).sqrMagnitude < sqrMagnitudePrecision;
    }

    public static bool AlmostEquals(this Vector3 target, Vector3 second, float sqrMagnitudePrecision)
    {
        return (target - second).sqrMagnitude < sqrMagnitudePrecision;
    }

    public static bool AlmostEquals(this Quaternion target, Quaternion second, float maxAngle)
    {
        return Quaternion.Angle(target, second) < maxAngle;
    }
}
