/*
 * Creates the master bonus scene's two effects, the reward effect built from the stored scene
 * parameters and a prefab loaded from a fixed path. Each effect is attached under a given parent
 * and set to that parent's layer.
 */
using JobMasterBonus = Peldaria.JobMasterBonus;
using DictionaryKeys = Jalvezo.Common.DictionaryKeys;
using SoundEvents = Jalvezo.Common.SoundEvents;

using Jalvezo.Utils;
using UnityEngine;

public class MasterBonusCommand
{
    private static readonly string GetEffect = "Default/Effects/Prefabs/Home/Basic/2010101020/2010101020";

    private MasterBonusSceneController.MasterBonusSceneParam sceneParam;

    public void Setup(MasterBonusSceneController.MasterBonusSceneParam param)
    {
        this.sceneParam = param;
    }

    public void CreateRewardEffect(GameObject effectParent)
    {
        // Setup must have run first, because the reward id, accessory name and amount are all read
        // from the stored JobMaster's master_bonus.
        var ef = CommonRewardEffectController.Create(this.sceneParam.JobMaster.master_bonus.Id, this.sceneParam.JobMaster.master_bonus.Accessory.Name, this.sceneParam.JobMaster.master_bonus.Amount, null);
        effectParent.AddChild(ef.gameObject);
        ef.gameObject.transform.SetLayer(effectParent.layer);
    }

    public void CreateGetEffect(GameObject effectParent)
    {
        // Unlike CreateRewardEffect, this needs no scene parameters, only the fixed prefab path.
        var obj = Jalvezo.Utils.Unity.LoadPrefab(GetEffect);
        effectParent.AddChild(obj);
        obj.transform.SetLayer(effectParent.layer);
    }
}
