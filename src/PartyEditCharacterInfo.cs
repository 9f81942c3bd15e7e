/*
 * Wraps one character together with one of its jobs as an entry for the party edit screen. It
 * keeps three flags: whether the character is in the party, whether it is the current character,
 * and whether this is its current job. The display strings are read from the current job each time
 * they are asked for, so they follow that job's latest values. SetJob swaps the job for the detail
 * view. GetClone builds a fresh entry from the same references and flags.
 */
using Peldaria;
using System;

public class PartyEditCharacterInfo
{
    public PartyEditCharacterInfo(PersonCharacter personCharacter, Job currentJob, bool isCurrentCharacter, bool isCurrentJob, bool isCurrentPartyMember, int index)
    {
        IsCurrentCharacter = isCurrentCharacter;
        IsCurrentJob = isCurrentJob;
        IsCurrentPartyMember = isCurrentPartyMember;

        PersonCharacter = personCharacter;
        CurrentJob = currentJob;
        // JobType is captured once here from the job master's kind. A null currentJob or master
        // throws NullReferenceException at this point.
        JobType = CurrentJob.master.kind;
        Index = index;
    }
    /// <summary>
    /// 編成中か
    /// </summary>
    public bool IsCurrentPartyMember { get; private set; }
    /// <summary>
    /// 現在のキャラクターと同一か
    /// </summary>
    public bool IsCurrentCharacter { get; private set; }
    /// <summary>
    /// 現在のジョブと同一か
    /// </summary>
    public bool IsCurrentJob { get; private set; }

    public PersonCharacter PersonCharacter { get; private set; }

    public JobKind JobType { get; private set; }

    public Job CurrentJob { get; private set; }

    /// <summary> キャラクターID </summary>
    public int CharacterId
    {
        get { return PersonCharacter.master.id; }
    }

    /// <summary> 名前 </summary>
    public string Name
    {
        get { return PersonCharacter.master.Name;  }
    }

    /// <summary> 職業 </summary>
    public string JobName
    {
        get { return CurrentJob.JobModel.Name;  }
    }

    /// <summary> アクション </summary>
    public string ActionSkillName
    {
        get { return CurrentJob.character_parameter.ActionSkill.Name; }
    }

    /// <summary> スキル名 </summary>
    public string AutoSkillName
    {
        get { return CurrentJob.character_parameter.AutoSkill.Name; }
    }

    /// <summary> 攻撃力 </summary>
    public string AtkValue
    {
        get { return CurrentJob.Atk.ToString();}
    }

    /// <summary> 体力 </summary>
    public string HpValue
    {
        get { return CurrentJob.Hp.ToString(); }
    }

    /// <summary> レベル </summary>
    public string LevelValue
    {
        get { return CurrentJob.level.ToString(); }
    }

    /// <summary> 運 </summary>
    public string LuckValue
    {
        get { return CurrentJob.luck.ToString();}
    }

    /// <summary> 使用必要魔力 </summary>
    public string ManaValue
    {
        // The mana figure comes from the action skill's trigger_count; the job has no separate
        // mana value.
        get { return CurrentJob.character_parameter.ActionSkill.trigger_count.ToString(); }
    }
    /// <summary> レベル上限か </summary>
    public bool IsLevelMax
    {
        get { return CurrentJob.is_levelmax; }
    }
    /// <summary>
    /// レア度
    /// </summary>
    public int Rarity
    {
        get { return CurrentJob.master.rarity; }
    }

    /// <summary>
    /// SelectItemController treats Index 0 as the leader and indexes 1 and 2 as numbered members.
    /// </summary>
    public int Index { get; private set; }

    /// <summary> ジョブを再設定する。キャラクター詳細情報表示用 </summary>
    public void SetJob(Job job)
    {
        // JobType is not refreshed here, so after a swap it can differ from
        // CurrentJob.master.kind. A later GetClone recomputes it through the constructor.
        CurrentJob = job;
    }

    public PartyEditCharacterInfo GetClone()
    {
        return new PartyEditCharacterInfo (PersonCharacter, CurrentJob, IsCurrentCharacter, IsCurrentJob, IsCurrentPartyMember, Index);
    }
}
