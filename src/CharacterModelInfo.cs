/*
 * Value object naming a character model to load: gender, model id, job id and pre-registration
 * flag. Its constructors and the static GetModelInfo overloads read these four values from player
 * characters, party characters, battle parties, quest data, or a character paired with another
 * job. Equality and hashing use all four fields, so instances built from different sources match
 * when the values agree. This is how the pool manager finds a loaded model by its info.
 */
using Peldaria;
using System.Collections.Generic;
using System.Linq;

public class CharacterModelInfo : System.IEquatable<CharacterModelInfo>
{
    public CharacterModelInfo(PersonCharacter character)
    {
        Gender = character.CharacterModel.gender;
        CharacterModelId = character.CharacterModel.id;
        JobId = character.CurrentJob.master.id;
        PreRegistration = character.pre_registration;
    }
    /// <summary>
    /// The model id here is taken from CharacterModel.id, as in
    /// the PersonCharacter constructor.
    /// </summary>
    public CharacterModelInfo(PartyCharacter character)
    {
        Gender = character.CharacterInfo.CharacterModel.gender;
        CharacterModelId = character.CharacterInfo.CharacterModel.id;
        // The job id here comes straight from job_m_id. The PersonCharacter constructor reads it
        // from the current job's master instead.
        JobId = character.job_m_id;
        PreRegistration = character.CharacterInfo.pre_registration;
    }
    public CharacterModelInfo(Gender gender, int characterModelId, int jobId, bool preRegistration = false)
    {
        Gender = gender;
        CharacterModelId = characterModelId;
        JobId = jobId;
        PreRegistration = preRegistration;
    }

    /// <summary>
    /// Handles nulls and same-reference pairs before delegating to the instance Equals.
    /// </summary>
    public static bool Equals(CharacterModelInfo x, CharacterModelInfo y)
    {
        // If both are null, or both are same instance, return true.
        if (ReferenceEquals(x, y))
        {
            return true;
        }
        // If one is null, but not both, return false.
        if ((x == null) || (y == null))
        {
            return false;
        }
        return x.Equals(y);
    }

    public override bool Equals(object obj)
    {
        // The exact type test means an instance of a derived type never equals a base instance,
        // even with equal fields.
        if ((obj == null) || !GetType().Equals(obj.GetType()))
        {
            return false;
        }
        // The type test above guarantees c is non-null here, so the typed Equals can read its
        // fields.
        CharacterModelInfo c = obj as CharacterModelInfo;
        return Equals(c);
    }

    /// <summary>
    /// Expects a non-null argument. The static Equals and Equals(object) screen nulls before they
    /// call it.
    /// </summary>
    public bool Equals(CharacterModelInfo other)
    {
        return (
                (Gender == other.Gender) &&
                (CharacterModelId == other.CharacterModelId) &&
                (JobId == other.JobId) &&
                (PreRegistration == other.PreRegistration)
                );
    }

    /// <summary>
    /// Combines the same four fields that Equals compares, so equal instances always get equal hash
    /// codes.
    /// </summary>
    public override int GetHashCode()
    {
        return Gender.GetHashCode() ^
                CharacterModelId.GetHashCode() ^
                JobId.GetHashCode() ^
                PreRegistration.GetHashCode();
    }

    public static CharacterModelInfo GetModelInfo(PartyCharacter character)
    {
       return new CharacterModelInfo(character);
    }

    public static List<CharacterModelInfo> GetModelInfo(List<PartyCharacter> characters)
    {
        return characters.Select(c => new CharacterModelInfo(c)).ToList();
    }

    public static List<CharacterModelInfo> GetModelInfo(PersonBattleParty party)
    {
        return party.characters.Select(c => new CharacterModelInfo(c)).ToList();
    }

    public static List<CharacterModelInfo> GetModelInfo(List<PersonBattleParty> parties)
    {
        // Flattens every party's characters into one list, in party order and then character
        // order.
        return parties.SelectMany(p => p.characters.Select(c => new CharacterModelInfo(c))).ToList();
    }

    public static CharacterModelInfo GetModelInfo(PersonCharacter character)
    {
        return new CharacterModelInfo(character);
    }

    public static List<CharacterModelInfo> GetModelInfo(List<PersonCharacter> characters)
    {
        return characters.Select(c => new CharacterModelInfo(c)).ToList();
    }

    /// <summary>
    /// Keeps the character's model and pre-registration flag but takes the job id from the given
    /// job rather than the current one.
    /// </summary>
    public static CharacterModelInfo GetModelInfo(PersonCharacter character, Job job)
    {
        Gender gender = character.CharacterModel.gender;
        int id = character.CharacterModel.id;
        bool pre_registration = character.pre_registration;
        return new CharacterModelInfo(gender, id, job.master.id, pre_registration);
    }

    public static CharacterModelInfo GetModelInfo(QuestCharacterData character)
    {
        return new CharacterModelInfo(character.CharacterModel.gender, character.CharacterModel.id, character.JobId, character.PreRegistration);
    }

    public Gender Gender { get; private set; }

    public int CharacterModelId { get; private set; }

    public int JobId { get; private set; }

    public bool PreRegistration { get; private set; }
}
