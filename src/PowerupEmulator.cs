/*
 * Previews how a job would look after gaining exp and luck, without changing the job it was built
 * from. Emulate clones the job, adds the gain to the exp captured at construction, caps exp at
 * max_exp and luck at max_luck, and then recomputes the level and the level-max flag.
 */
using Peldaria;
using UnityEngine;

/// <summary>
/// 経験値を加えた場合の、職業（Job）を予め見ることができるエミュレータです。
/// </summary>
public class PowerupEmulator
{
    private Job specimenJob;

    public PowerupEmulator(Job job)
    {
        specimenJob = job;
        // Fixed at construction; later changes to the job's exp show up only in GainExp.
        CurrentExp = job.exp;
    }

    public int CurrentExp { get; private set; }

    public int GainExp
    {
        // A job with 3200 exp at construction that later has 3800 gives 600.
        get{ return specimenJob.exp - CurrentExp; }
    }

    /// <summary>
    /// 経験値を付与した職業を、文字通りエミュレートします。
    /// 見るだけで取得出来る情報です。メソッドの中のみロジックが完結しています。
    /// </summary>
    /// <returns>The emulate.</returns>
    public Job Emulate(int gainExp, int gainLuck=0)
    {
        Job clonedJob = CloneJob();

        // Capped at max_exp: with CurrentExp 4800, gainExp 500 and max_exp 5000 the result is
        // 5000, not 5300.
        clonedJob.exp = Mathf.Min(CurrentExp + gainExp, specimenJob.master.max_exp); // とりあえず現在の経験値加算を適応
        clonedJob.level = JobUtil.CalcLv(clonedJob); // 職業のレベルを更新
        clonedJob.is_levelmax = (clonedJob.level == clonedJob.master.rarity_master.max_level); // レベルが最大か判定する
        clonedJob.luck = Mathf.Min(clonedJob.luck + gainLuck, clonedJob.master.rarity_master.max_luck);

        return clonedJob;
    }

    Job CloneJob()
    {
        // Setting exp, level, luck and is_levelmax on the new Job leaves specimenJob's own fields
        // as they were.
        return new Job (
            specimenJob.character_m_id,
            specimenJob.master,
            specimenJob.exp,
            specimenJob.level,
            specimenJob.luck,
            specimenJob.is_levelmax,
            specimenJob.next_level_exp,
            specimenJob.status,
            specimenJob.created_at,
            specimenJob.arousal_skills);
    }
}
