using System;
using System.Collections;

/// <summary>
/// The game's own profile data a chat user carries (Jackpot.Messaging.User.Info, a JSON object): the
/// player's rank, and the character and job their thumbnail shows. Keys that are missing read as 0
/// or false; a character id missing falls back to the tutorial character.
/// </summary>
public class ChatUserInfo
{
    public ChatUserInfo(string info)
    {
        var dict = string.IsNullOrEmpty(info) ? null : MiniJSON.Json.Deserialize(info) as IDictionary;
        if (dict == null)
        {
            return;
        }
        Rank = ReadInt(dict, "level");
        CharaMasterId = dict.Contains("character_m_id") ? ReadInt(dict, "character_m_id") : ReadInt(dict, "tutorial_character_m_id");
        JobMasterId = ReadInt(dict, "job_m_id");
        PreRegistration = dict.Contains("pre_registration") && dict["pre_registration"] is bool && (bool)dict["pre_registration"];
    }

    public int Rank { get; private set; }

    public int CharaMasterId { get; private set; }

    public int JobMasterId { get; private set; }

    public bool PreRegistration { get; private set; }

    private static int ReadInt(IDictionary dict, string key)
    {
        if (!dict.Contains(key) || dict[key] == null)
        {
            return 0;
        }
        return Convert.ToInt32(dict[key]);
    }
}
