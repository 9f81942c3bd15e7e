/*
 * Carries out job-tree actions for one character: selecting a job, opening the powerup and detail
 * scenes, looking up parent jobs, checking evolvability, and evolving. RequestEvolve sends the API
 * request. On the response it updates the user's cached data, starts the model load, runs the link
 * effect, and opens either the evolution scene or the special-evolution scene. StartGrowEffect
 * runs the grow effect from the root job into the evolution scene without any request. A selection
 * is always pushed into the view model as a fresh copy of the job.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalvezo.Common;
using Peldaria;

public class JobTreeCommand
{
    const int SpecialEvolutionRarity = 6;

    JobTree jobtree;
    JobTreeViewModel treeVM;
    PersonCharacter character;
    JobTreeEvolveEffectManager evolveEffectManager;
    JobTreeModelViewManager modelViewManager;
    JobEvolveConfirmBottomView evolutionConfirmView;

    public JobTreeCommand(
        JobTree jobtree,
        JobTreeViewModel treeVM,
        PersonCharacter character,
        JobTreeEvolveEffectManager evolveEffectManager,
        JobTreeModelViewManager modelViewManager,
        JobEvolveConfirmBottomView evolutionConfirmView)
    {
        this.jobtree = jobtree;
        this.treeVM = treeVM;
        this.character = character;
        this.evolveEffectManager = evolveEffectManager;
        this.modelViewManager = modelViewManager;
        this.evolutionConfirmView = evolutionConfirmView;
    }

    /// <summary>
    /// 選択中のJobを変更する。
    /// </summary>
    /// <param name="targetJobId">Target job identifier.</param>
    public void UpdateSelectJob(int targetJobId)
    {
        // The user's live character is checked first; if the job is not in that list, the
        // character given at construction supplies it.
        var character = User.Instance.Characters.First(c => c.stack_id == this.character.stack_id);
        var job = character.jobs.FirstOrDefault(j => j.master.id == targetJobId);
        if (job == null)
        {
            job = this.character.jobs.First(j => j.master.id == targetJobId);
        }
        // A new object is assigned on every call, even for the same id; UpdateSelectJobSelf relies
        // on this to refresh the view.
        treeVM.SelectJob.Value = CloneJob(job);
    }

    /// <summary>
    /// 自ジョブを選択している状態にする。
    /// </summary>
    public void UpdateSelectJobSelf()
    {
        // Selects the current job again by id, so the copy picks up the latest user data.
        UpdateSelectJob(treeVM.SelectJob.Value.master.id);
    }

    /// <summary>
    /// パワーアップ画面に遷移する。
    /// </summary>
    public void GotoPowerupScene(Job targetJob)
    {
        // The dictionary indexer throws if no model is registered for this job id.
        var model = modelViewManager.ModelsByJobId[targetJob.master.id];
        var paramater = PowerupSceneController.CreateParams(character, targetJob, model);
        SceneManager.OpenModalScene(SceneName.Powerup, paramater);
    }

    /// <summary>
    /// ステータス画面に遷移する。
    /// </summary>
    public void GotoCharacterDetailScene(Job targetJob)
    {
        var model = modelViewManager.ModelsByJobId[targetJob.master.id];
        var parameter = CharacterDetailSceneController.CreateParams(character.master, targetJob,
            character.pre_registration, CharacterDetailSceneController.DetailType.Default, 0, 0, model);
        SceneManager.OpenModalScene(SceneName.CharacterDetail, parameter);
    }

    /// <summary>
    /// 親ジョブを取得する
    /// </summary>
    public List<Job> GetParentJobs(Job targetJob)
    {
        var parentIds = jobtree.GetParentJobIds(targetJob);
        return character.jobs.Where(j => parentIds.Any(parentId => parentId == j.master.id)).ToList();
    }

    /// <summary>
    /// 進化が可能かどうか
    /// </summary>
    public JobTree.EvolvableStatus CanEvolve(Job targetJob, List<Job> evolvedJobs, List<PersonItem> personItems, int personCoin)
    {
        return jobtree.CanEvolve(targetJob, evolvedJobs, personItems, personCoin);
    }

    /// <summary>
    /// Jobの進化処理を行う
    /// </summary>
    /// <param name="nextJob">Next job.</param>
    public void RequestEvolve(Job nextJob)
    {
        var request = new Dictionary<string, object>
        {
            {"stack_id", character.stack_id}, {"target_job_m_id", nextJob.master.id},
        };
        ApiRequest.Call<CharacterEvolveResponse>(request, _ =>
        {
            // ユーザーの保持データを更新
            UpdateUserStatus(nextJob);

            // The Where query is lazy; it runs when the effect manager enumerates it, which
            // happens after the job is added.
            var prevJobs = character.jobs.Where(job =>
                jobtree.GetParentJobIds(nextJob).Any(id => id == job.master.id));

            modelViewManager.LoadAndDownloadModel(nextJob);
            evolveEffectManager.StartLinkEffect(nextJob, prevJobs, (next, prevs) => GotoNextScene(next, prevs, nextJob.master.rarity, nextJob));
        });
    }

    public void StartGrowEffect(int growingJobId)
    {
        var nextJob = character.jobs.First(job => job.master.id == growingJobId);
        // The previous job for a grow effect is always the root node's job.
        var prevJob = character.jobs.First(job => job.master.id == jobtree.GetRootNode().JobId);
        
        modelViewManager.LoadAndDownloadModel(nextJob);
        evolveEffectManager.StartGrowEffect(nextJob, prevJob, (next, prevs) => GotoEvolveScene(next, prevs.First(), nextJob.master.rarity));
    }

    /// <summary>
    /// 進化演出後の遷移をする
    /// </summary>
    /// <param name="nextModel">次のModel.</param>
    /// <param name="prevModels">前Modelのリスト.</param>
    /// <param name="nextRarity">次のレアリティ</param>
    /// <param name="nextJob">次のJob.</param>
    void GotoNextScene(GameObject nextModel, List<GameObject> prevModels, int nextRarity, Job nextJob)
    {
        // Jobs at rarity 6 open the special-evolution scene, which receives no previous models.
        if (nextJob.master.rarity == SpecialEvolutionRarity)
        {
            GotoSpecialEvolution(nextModel, nextJob);
        }
        else
        {
            GotoEvolveScene(nextModel, prevModels.First(), nextRarity);
        }
    }

    void GotoEvolveScene(GameObject nextModel, GameObject prevModel, int nextRarity)
    {
        var param = EvolutionEffectSceneController.CreateParams(prevModel, nextModel, character.character_m_id, nextRarity);
        SceneManager.OpenModalScene(SceneName.EvolutionEffect, param);
    }

    void GotoSpecialEvolution(GameObject nextModel, Job nextJob)
    {
        var param = SpecialEvolutionEffectSceneController.CreateParam(character.character_m_id, nextJob.master.id, nextModel);
        SceneManager.OpenModalScene(SceneName.SpecialEvolutionEffect, param);
    }

    /// <summary>
    /// ユーザーの保持データを更新する
    /// </summary>
    void UpdateUserStatus(Job targetJob)
    {
        // 開放状態に更新する
        targetJob.status = JobStatus.having;

        // 幸運値は初期値に戻す。
        targetJob.luck = targetJob.character_parameter.initial_luck;

        // キャラ情報から目的Jobを検索し、Jobオブジェクトを作成
        var character = User.Instance.Characters.First(chara => chara.stack_id == this.character.stack_id);

        // The same Job object mutated above is added to the live character's job list.
        character.jobs.Add(targetJob);

        // 進化に必要なコインを消費
        User.Instance.PersonInfo.coin -= targetJob.master.rarity_master.evolve_coin;

        // map_id単位でリストから消費アイテムを検索し、消費アイテム数を反映する。
        // 消費アイテムが0になった場合、リストから削除する
        foreach (var consumedItem in targetJob.master.evolve_material_dict)
        {
            var item = User.Instance.Items.Find(x => x.item_m_id == consumedItem.item_m_id);
            // Every consumed material is subtracted from the user's stock of that item; with 3
            // held and 3 used, the entry is removed.
            item.amount -= consumedItem.amount;

            if (item.amount == 0)
            {
                User.Instance.Items.Remove(item);
            }
        }
    }

    Job CloneJob(Job job)
    {
        // Builds a new Job from these fields, so the view model's selection is a separate object
        // from the user's list entry.
        return new Job(
            job.character_m_id,
            job.master,
            job.exp,
            job.level,
            job.luck,
            job.is_levelmax,
            job.next_level_exp,
            job.status,
            job.created_at,
            job.arousal_skills
        );
    }
}
