// Stand-in for the Wwise sound engine (AkSoundEngine, AKRESULT): events are posted and banks loaded
// by name and recorded; nothing is played.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
    AK_NotImplemented = 0,
    AK_Success = 1,
    AK_Fail = 2,
    AK_BankAlreadyLoaded = 36,
    AK_IDNotFound = 15,
}

public static class AkSoundEngine
{
    public const uint AK_INVALID_PLAYING_ID = 0;
    public const int AK_INVALID_POOL_ID = -1;

    /// <summary>Every event posted, in order: the event name and the object it was posted on.</summary>
    public static readonly List<KeyValuePair<string, GameObject>> PostedEvents = new List<KeyValuePair<string, GameObject>>();
    /// <summary>The banks loaded now, by name, with their ids.</summary>
    public static readonly Dictionary<string, uint> LoadedBanks = new Dictionary<string, uint>();
    /// <summary>The last value set for each game parameter.</summary>
    public static readonly Dictionary<string, float> RtpcValues = new Dictionary<string, float>();

    static uint lastPlayingId;

    /// <summary>Records the event and answers a new playing id.</summary>
    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        if (string.IsNullOrEmpty(eventName)) return AK_INVALID_PLAYING_ID;
        PostedEvents.Add(new KeyValuePair<string, GameObject>(eventName, gameObject));
        return ++lastPlayingId;
    }

    /// <summary>Records the bank as loaded; its id is a hash of its name.</summary>
    public static AKRESULT LoadBank(string bankName, int memPoolId, out uint bankId)
    {
        bankId = GetIDFromString(bankName);
        if (LoadedBanks.ContainsKey(bankName)) return AKRESULT.AK_BankAlreadyLoaded;
        LoadedBanks[bankName] = bankId;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT UnloadBank(string bankName, IntPtr inMemoryBankPtr)
    {
        return LoadedBanks.Remove(bankName) ? AKRESULT.AK_Success : AKRESULT.AK_IDNotFound;
    }

    public static AKRESULT SetRTPCValue(string rtpcName, float value)
    {
        RtpcValues[rtpcName] = value;
        return AKRESULT.AK_Success;
    }

    /// <summary>A 32-bit FNV-1 hash of the lower-cased name.</summary>
    public static uint GetIDFromString(string name)
    {
        uint h = 2166136261;
        foreach (char c in name.ToLowerInvariant())
        {
            h *= 16777619;
            h ^= (byte)c;
        }
        return h;
    }
}
