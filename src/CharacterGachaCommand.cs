/*
 * Runs a character gacha pull from request to effect scene. Single pulls take the tutorial route
 * while a tutorial is running; other pulls send the gacha id and bulk flag to the server. The
 * response is merged into User.Instance: each pulled character is classed as a new character, a
 * new job, or a duplicate, and duplicates earn medals and luck. Stones are deducted only after
 * that merge. The award list is then stored in ApplicationCache for the single or multiple effect
 * scene, and the effect starts once the character models finish downloading.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Peldaria;
using Jackpot;
using Jalvezo.Common;

public class CharacterGachaCommand
{
    private readonly Jackpot.ILogger logger;
    private CharacterGachaSceneController sceneController;
    private GachaViewModel viewModel;

    public CharacterGachaCommand(CharacterGachaSceneController sceneController, GachaViewModel viewModel)
    {
        logger = Jackpot.Logger.Get<CharacterGachaCommand>();
        this.sceneController = sceneController;
        this.viewModel = viewModel;
    }

    /// <summary>
    /// Builds one LoadSequence holding model items for every entry in infoList plus one 2D texture
    /// item per job master's whole_image. The callback is attached before ExecDownload, so it runs
    /// once everything has loaded.
    /// </summary>
    public static void DownloadCharacterAssets(List<CharacterModelInfo> infoList, List<CharacterJobModelMaster> charaJobMasters, System.Action callback = null)
    {
        var sequence = LoadSequence.Create();
        sequence.OnLoadFinished = callback;
        sequence.AddLoadItems(LoadItemHelper.GetCharacterModelLoadItems(ResourceFormat.Bundle, infoList));
        //サポートキャラの2dテクスチャを読み込んでおく
        sequence.AddLoadItems(charaJobMasters.Select(m => { return (ILoadItem)new Character2DTextureLoadItem(ResourceFormat.Bundle, m.whole_image); }).ToList());

        sequence.ExecDownload();
    }

    public void RequestCharacterSingleGachaPlay()
    {
        if (TutorialController.Instance.IsStartedTutorial)
        {
            RequestGachaPlayTutorial();
        }
        else
        {
            RequestGachaPlayCommon(this.viewModel.ActiveGachaId.Value);
        }
    }

    public void RequestCharacterMultipleGachaPlay()
    {
        RequestGachaPlayCommon(this.viewModel.ActiveGachaId.Value, true);
    }

    public void SetActiveGachaId(int id)
    {
        this.viewModel.ActiveGachaId.Value = id;
    }

    public void SetDefaultCharacterGachaId()
    {
        // Picks the first character-type entry in GachaTopInfoList. At least one must exist, or
        // FirstOrDefault yields null and reading .master throws.
        SetActiveGachaId((from i in this.viewModel.GachaTopInfoList where i.master.gacha_type == GachaType.character select i).FirstOrDefault().master.id);
    }

    public void ResetActiveFeatureCharacterIndex()
    {
        this.viewModel.ActiveFeatureCharacterIndex.Value = 0;
    }

    public void IncrActiveFeatureCharacterIndex()
    {
        // Wraps with modulo over the active gacha's featured characters, so with 3 characters the
        // index runs 0, 1, 2, 0. The featured list must not be empty.
        this.viewModel.ActiveFeatureCharacterIndex.Value = (this.viewModel.ActiveFeatureCharacterIndex.Value + 1) % this.viewModel.ActiveGachaTopInfo.master.feature.characters.Count;
    }

    /// <summary>
    /// Classifies each pulled character against the owned list and returns one award entry per
    /// pull. It then writes the server's myCharacters into User.Instance.Characters and adds the
    /// summed medals to PersonInfo.medal.
    /// </summary>
    public static List<CharacterGachaAwardInfo> UpdateCharacters(List<PersonCharacter> getCharacters, List<PersonCharacter> myCharacters)
    {
        var awardList = new List<CharacterGachaAwardInfo>();
        // Maps each owned stack_id to its index in User.Instance.Characters, taken before any
        // change, so server copies can replace entries in place. Dictionary.Add throws if two
        // owned characters share a stack_id.
        var tmpObtainCharacters = new Dictionary<long, int>();

        for (int i = 0; i < User.Instance.Characters.Count; i++)
        {
            var c = User.Instance.Characters[i];
            tmpObtainCharacters.Add(c.stack_id, i);
        }

        // Working list that grows as pulls are processed, so a character or job pulled twice in
        // one batch counts as new only the first time.
        var copyCharacters = new List<PersonCharacter>(User.Instance.Characters);
        // Running luck per (stack_id, job id) pair. It is seeded from the pulled or owned job's
        // luck on first sight, then advanced on each duplicate.
        var tmpSBonusObjects = new Dictionary<Tuple<long, int>, int>();

        foreach (var gachaChara in getCharacters)
        {
            var key = Tuple.Create(gachaChara.stack_id, gachaChara.current_job_m_id);

            //まだ手元にないキャラ
            if (copyCharacters.All(c => c.stack_id != gachaChara.stack_id))
            {
                awardList.Add(new CharacterGachaAwardInfo(gachaChara, true, true));
                copyCharacters.Add(gachaChara);

                if (!tmpSBonusObjects.ContainsKey(key))
                {
                    tmpSBonusObjects.Add(key, gachaChara.CurrentJob.luck);
                }
            }
            //手持ちキャラと別のキャラ(=ジョブは新規取得)
            else if (copyCharacters.First(c => c.stack_id == gachaChara.stack_id).jobs.All(j => j.master.id != gachaChara.current_job_m_id))
            {
                awardList.Add(new CharacterGachaAwardInfo(gachaChara, false, true));
                copyCharacters.First(c => c.stack_id == gachaChara.stack_id).jobs.Add(gachaChara.CurrentJob);

                if (!tmpSBonusObjects.ContainsKey(key))
                {
                    tmpSBonusObjects.Add(key, gachaChara.CurrentJob.luck);
                }
            }
            //手持ちキャラ
            else
            {
                if (!tmpSBonusObjects.ContainsKey(key))
                {
                    // The else-if above has already established that this job exists on the owned
                    // character, so Find returns a match here.
                    var currentJob = copyCharacters.Find(c => c.stack_id == gachaChara.stack_id).jobs.Find(j => j.master.id == gachaChara.current_job_m_id);
                    tmpSBonusObjects.Add(key, currentJob.luck);
                }

                var _character = new CharacterGachaAwardInfo(gachaChara, false, false);

                // Every duplicate earns its rarity's convert_medal. The luck bonus medal is added
                // only if the tracked luck had already reached max_luck before this pull.
                _character.GetMedalValue = _character.Character.CurrentJob.master.rarity_master.convert_medal;

                if (tmpSBonusObjects[key] >= gachaChara.CurrentJob.master.rarity_master.max_luck)
                {
                    _character.GetMedalValue += gachaChara.CurrentJob.master.rarity_master.luck_bonus_medal;
                }

                // Luck gained is the pulled job's luck minus the tracked luck. Example: tracked 3,
                // pulled 5 gives a gain of 2, and the tracked value becomes 5.
                _character.LuckUpValue = gachaChara.CurrentJob.luck - tmpSBonusObjects[key];


                awardList.Add(_character);

                tmpSBonusObjects[key] += _character.LuckUpValue;

                // A zero gain is shown as 1. This is applied after the tracked total was updated,
                // so the displayed 1 does not inflate later differences.
                if (_character.LuckUpValue == 0) _character.LuckUpValue = 1;
            }
        }

        // Server copies replace owned entries by their recorded index; stack_ids that were not
        // owned before are appended.
        foreach (var c in myCharacters)
        {
            if (tmpObtainCharacters.ContainsKey(c.stack_id))
            {
                var idx = tmpObtainCharacters[c.stack_id];
                User.Instance.Characters[idx] = c;
            }
            else
            {
                User.Instance.Characters.Add(c);
            }
        }

        User.Instance.PersonInfo.medal += awardList.Select(a => a.GetMedalValue).Sum();

        return awardList;
    }

    public static void UseStone(int useStone, bool isBulk = false)
    {
        User.Instance.PersonInfo.stone -= useStone;
        SceneManager.UpdateHeader();
    }

    public static void StopFeatureCharacterVoice()
    {
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopSeAll);
        SoundManager.Instance.PostEvent(SoundEvents.Bgm.System.StopVoxAll);
    }

    #region private method

    private void RequestGachaPlayCommon(int gachaId, bool isBulk = false)
    {
        StopFeatureCharacterVoice();

        // Request body for a normal pull: the gacha id and whether it is the bulk (multiple) pull.
        var param = new Dictionary<string, object>() {
            { "gacha_id", gachaId },
            { "is_bulk", isBulk }
        };

        ApiRequest.Call<GachaPlayCharacterResponse>(param, api_response => {
            var response = new GachaPlayCharacterResponse(api_response);
            // Character data is merged before stones are deducted. The price is then read from the
            // scene controller's GachaTopInfoList, using bulk_price for bulk pulls and price
            // otherwise.
            this.OnGachaSuccess(response.get_characters, response.my_characters, isBulk);
            var gachaTopInfo = (from m in this.sceneController.ViewModel.GachaTopInfoList where m.master.id == gachaId select m).FirstOrDefault();
            int useStone = isBulk ? gachaTopInfo.master.bulk_price : gachaTopInfo.master.price;
            UseStone(useStone, isBulk);
        });
    }

    private void RequestGachaPlayTutorial()
    {
        StopFeatureCharacterVoice();

        // The tutorial pull sends no parameters. It receives one character and always leads to the
        // single-pull effect, because isBulk is left at its default of false.
        ApiRequest.Call<TutorialGachaResponse>(null, api_response => {
            var response = new TutorialGachaResponse(api_response);

            var get_characters = new List<PersonCharacter>() { response.get_character };
            this.OnGachaSuccess(get_characters, new List<PersonCharacter>() { response.my_character });

            // Records which character the tutorial granted, then calls UpdateBorder.
            User.Instance.PersonInfo.tutorial_character_m_id = response.my_character.character_m_id;
            User.Instance.UpdateBorder();
        });
    }

    private void OnGachaSuccess(List<PersonCharacter> getChara, List<PersonCharacter> myChara, bool isBulk = false)
    {
        var awardList = UpdateCharacters(getChara, myChara);

        if (isBulk)
        {
            // The cache key is the effect scene parameter type's name, so that scene can read the
            // entry back under the same string.
            var key = typeof(CharacterGachaMultipleEffectSceneController.GachaCharacterMultipleEffectSceneParam).ToString();
            ApplicationCache.Instance.Set(key, CharacterGachaMultipleEffectSceneController.CreateParam(awardList));
        }
        else
        {
            var key = typeof(CharacterGachaSingleEffectSceneController.GachaCharacterSingleEffectSceneParam).ToString();
            // Passes the first award, or null if the list is empty, since the filter keeps every
            // element.
            ApplicationCache.Instance.Set(key, CharacterGachaSingleEffectSceneController.CreateParam(awardList.Where(t => true).FirstOrDefault()));
        }

        // Downloads models only, with an empty job master list and so no 2D textures. The effect
        // scene begins only when the download finishes.
        DownloadCharacterAssets(awardList.Select(i => CharacterModelInfo.GetModelInfo(i.Character)).ToList(), new List<CharacterJobModelMaster>(), () => {
            this.sceneController.BeginGachaEffect(isBulk);
        }
        );
    }
    #endregion
}
