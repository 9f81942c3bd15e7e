/*
 * Base for the options of enemy actions and character skills. It holds the option data and target
 * list, has an empty virtual Invoke that subclasses override, and plays effects through the quest
 * effect manager. DelayTime starts at the shared option delay constant.
 * CharacterActionBase.InvokeOption adds each option's DelayTime before scheduling the next option.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;
using static Jalvezo.Common.SoundEvents;
using System.Collections.Generic;

//エネミー攻撃のオプションの基底クラス
public class ActionOptionBase
{
    protected ActionOptionData option;
    protected List<IQuestUnit> target;

    public ActionOptionBase(ActionOptionData option, List<IQuestUnit> target)
    {
        this.option = option;
        this.target = target;

        DelayTime = QuestConstantManager.DelayTimeOfActionSkillOption;
    }

    public float DelayTime { get; set; }

    /// <summary>
    /// Empty by default, so an option that does not override it has no effect when scheduled.
    /// </summary>
    public virtual void Invoke()
    {
    }

    /// <summary>
    /// バンドル用のエフェクトを作成する
    /// </summary>
    protected GameObject PlayEffectByBundle(string path, GameObject parent, Vector3 offset)
    {
        var bundlePath = BundlePathTool.GetPrefabBundlePathFormat(path);
        return PlayEffect(bundlePath, parent, offset);
    }

    /// <summary>
    /// エフェクトを作成する
    /// </summary>
    protected GameObject PlayEffect(string path, GameObject parent, Vector3 offset)
    {
        var obj = QuestEffectManager.Instance.Play(path, parent, offset, null, 0, true, true, true);
        return obj;
    }
}
