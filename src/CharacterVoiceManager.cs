/*
 * Builds sound event names for character voice lines and posts them through SoundManager. Battle
 * and interaction events take a name header from soundEventHeader by enum value, followed by the
 * character id. Common reactions are named from CommonPrefix, the event number and the id. The
 * singleton is created lazily on a hidden object and clears itself when disabled, unloading the
 * character voice banks if a level is loading.
 */
using UnityEngine;

using System.Collections.Generic;

using Jalvezo.Common;

public class CharacterVoiceManager : MonoBehaviour
{
    public enum Events
    {
        GetCharacter = 0, // 他キャラ取得
        GetJob = 1, // 他キャラのジョブ取得
        Greeting = 2, // ふれあいあいさつ
        Attack = 3, // 通常攻撃
        SkillAttack = 4, // スキル攻撃
        SkillSupport = 5, // スキルサポート
        Damaged = 6, // ダメージ
        Chain = 7, // 連続技
        Death = 8, // 死亡
        BeginBattle = 9, // バトル開始
        EndBattle = 10, // バトル勝利
        LongWait = 11, // 放置中
        SkillMax = 12, // スキルMAX
    }

    /// <summary>
    /// These values start at 1 and are written into event names by GetEvent, so renumbering them
    /// changes which sound plays.
    /// </summary>
    public enum CommonEvents
    {
        Compellation = 1,
        Agree1 = 2,
        Agree2 = 3,
        Desagree = 4,
        Decline = 5,
        Doubt = 6,
        Glad = 7,
        Sad = 8,
        Worry = 9,
        Sigh = 10,
        Angry1 = 11,
        Angry2 = 12,
        Surprise = 13,
        Exclamation = 14,
        Laugh = 15,
        Sorry = 16,
        Attention = 17,
        Tire = 18,
        Call = 19,
        Surely = 20,
        Praise = 21,
        Dissatisfaction = 22,
        CoomonWait = 23,
        GoodBy = 24,
    }

    private static readonly string CommonPrefix = SoundEvents.Voice.CharacterCommonVoice.CommonPrefix;

    /// <summary>
    /// The order must match the Events values because GetEvent indexes this array by the enum
    /// value; for example, Greeting (2) uses the third entry.
    /// </summary>
    private string[] soundEventHeader = new string[]
    {
        SoundEvents.Voice.CharacterCommonVoice.GetCharacter,
        SoundEvents.Voice.CharacterCommonVoice.GetJob,
        SoundEvents.Voice.CharacterCommonVoice.Greeting,
        SoundEvents.Voice.CharacterCommonVoice.Attack,
        SoundEvents.Voice.CharacterCommonVoice.SkillAttack,
        SoundEvents.Voice.CharacterCommonVoice.SkillSupport,
        SoundEvents.Voice.CharacterCommonVoice.Damage,
        SoundEvents.Voice.CharacterCommonVoice.Chain,
        SoundEvents.Voice.CharacterCommonVoice.Death,
        SoundEvents.Voice.CharacterCommonVoice.QuestStart,
        SoundEvents.Voice.CharacterCommonVoice.QuestEnd,
        SoundEvents.Voice.CharacterCommonVoice.Waiting,
        SoundEvents.Voice.CharacterCommonVoice.SkillMax,
    };

    private static CharacterVoiceManager instance;

    public static CharacterVoiceManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject parent = new GameObject("CharacterVoiceManager");
                instance = parent.AddComponent<CharacterVoiceManager>();
                // The object is not marked DontDestroyOnLoad, so a scene change destroys it.
                // OnDisable then clears instance, and the next access creates a fresh one.
                parent.hideFlags = HideFlags.HideInHierarchy;
            }

            return instance;
        }
    }

    public void Play(Events eventType, int characterId)
    {
        SoundManager.Instance.PostEvent(GetEvent(eventType, characterId));
    }

    public void PlayRandom(List<Events> events, int characterId)
    {
        // Random.Range with int arguments excludes the upper bound, so any index can be picked; an
        // empty list makes index 0 out of range.
        Events e = events[Random.Range(0, events.Count)];
        SoundManager.Instance.PostEvent(GetEvent(e, characterId));
    }

    public void PlayRandom(Events eventType, List<int> ids)
    {
        int characterId = ids[Random.Range(0, ids.Count)];
        SoundManager.Instance.PostEvent(GetEvent(eventType, characterId));
    }

    public void Play(CommonEvents eventType, int characterId)
    {
        SoundManager.Instance.PostEvent(GetEvent(eventType, characterId));
    }

    public void PlayRandom(List<CommonEvents> events, int characterId)
    {
        CommonEvents e = events[Random.Range(0, events.Count)];
        SoundManager.Instance.PostEvent(GetEvent(e, characterId));
    }

    public void PlayRandom(CommonEvents eventType, List<int> ids)
    {
        int characterId = ids[Random.Range(0, ids.Count)];
        SoundManager.Instance.PostEvent(GetEvent(eventType, characterId));
    }

    public string GetEvent(Events eventType, int id)
    {
        // Format D2 pads to at least two digits: id 7 gives the header followed by "07", and id
        // 123 stays "123".
        return soundEventHeader[(int)eventType] + string.Format("{0:D2}", id);
    }

    public string GetEvent(CommonEvents eventType, int id)
    {
        // For example, Glad (7) with id 12 gives CommonPrefix followed by "07_12".
        return CommonPrefix + string.Format("{0:D2}", (int)eventType) + "_" + (string.Format("{0:D2}", id));
    }

    void OnDisable()
    {
        instance = null;

        // Application.isLoadingLevel is true while a scene is loading, so the voice banks are
        // unloaded only when the disable comes from a level change.
        if (Application.isLoadingLevel)
        {
            SoundBankManager.UnloadCharacterVoice();
        }
    }
}
