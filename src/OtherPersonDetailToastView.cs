/*
 * Fills a toast that shows another player's leader character: user name, character thumbnail, HP,
 * attack and luck with their difference from the job's base values, the accessory, and the action
 * and auto skills. Two Initialize overloads take either a PersonCharacter or a MultiCharacter.
 * Each stores the accessory for the long-press detail view, then runs the matching
 * InitCharaStatusView and the shared InitSkillView. The two InitCharaStatusView overloads do the
 * same work, reading the same values from differently named members.
 */
using UnityEngine;
using Peldaria;
using Jalvezo.Common;

public class OtherPersonDetailToastView : MonoBehaviour
{
    public const string PrefabPath = "Default/Prefabs/UI/Common/OtherPersonDetailToastView";
    /// <summary>
    /// Job name first, then the character's name, separated by a space.
    /// </summary>
    private const string CharacterTitleFormat = "{0} {1}";
    /// <summary>
    /// The plus format adds the sign itself, while the minus format relies on the number's own
    /// minus sign. For example 20 gives "(+20)", -10 gives "(-10)" and 0 gives "(+0)".
    /// </summary>
    private static readonly string StatusUpFormatPlus = "(+{0})";
    private static readonly string StatusUpFormatMinus = "({0})";

    [SerializeField]
    private UILabel userName;

    [SerializeField]
    private UILabel characterName;

    [SerializeField]
    private CharacterThumbnailController charaThumb;

    [SerializeField]
    private UILabel hp;

    [SerializeField]
    private UILabel atk;

    [SerializeField]
    private UILabel luck;

    [SerializeField]
    private UILabel hpUpValue;

    [SerializeField]
    private UILabel atkUpValue;

    [SerializeField]
    private UILabel luckUpValue;

    [SerializeField]
    private AccessoryThumbnailController accessoryThumb;

    /// <summary>当時アクセサリー</summary>
    private PersonAccessory accessory;

    [SerializeField]
    private UILabel skillTriggerCount;

    [SerializeField]
    private SkillIconController skillIcon;

    [SerializeField]
    private UILabel actionSkillTitle;

    [SerializeField]
    private UILabel actionSkillDescription;

    [SerializeField]
    private UILabel autoSkillTitle;

    [SerializeField]
    private UILabel autoSkillDescription;

    [SerializeField]
    private UILabel disableSkillMessage;

    /// <summary>
    /// When hasAutoSkillDisplay is false, the auto skill's name is still shown, but its description
    /// is blanked and the disabled message is shown instead.
    /// </summary>
    public void Initialize(string personName, Peldaria.PersonCharacter leader, bool hasAutoSkillDisplay = true)
    {
        this.userName.text = personName;

        // 当時アクセサリー取得
        this.accessory = leader.accessory;
        this.InitCharaStatusView(leader, leader.pre_registration, leader.accessory);
        this.InitSkillView(leader.CurrentJob, hasAutoSkillDisplay);
    }

    public void Initialize(string personName, MultiCharacter chara)
    {
        this.userName.text = personName;

        // 当時アクセサリー取得
        this.accessory = chara.EquipAccessory;
        this.InitCharaStatusView(chara, chara.PreRegistration, chara.EquipAccessory);
        // This overload always shows the auto skill description.
        this.InitSkillView(chara.Job, true);
    }

    public void OnAccessoryLongPress()
    {
        // Opens the accessory detail as a stacked toast, filled from the accessory stored by the
        // last Initialize call.
        CustomStackPopupManager.Instance.OpenToast(AccessoryThumbnailController.DetailViewPrefab, true, 5.0f).GetComponent<AccessoryDetailController>().Init(this.accessory);
    }

    private void InitCharaStatusView(MultiCharacter chara, bool preRegistration, PersonAccessory accessory)
    {
        characterName.text = string.Format(CharacterTitleFormat, chara.Job.JobModel.Name, chara.CharaMaster.Name);
        charaThumb.SetData(chara.CharaMaster, chara.Job, preRegistration);
        hp.text = chara.MaxHp.ToString();
        atk.text = chara.Attack.ToString();
        luck.text = chara.Job.luck.ToString();

        // The difference is the shown value minus the job's base value. For example Attack 120
        // against Atk 100 shows "(+20)" in yellow-green, and Attack 90 shows "(-10)" in red.
        var atkSign = chara.Attack - chara.Job.Atk < 0 ? StatusUpFormatMinus : StatusUpFormatPlus;
        atkUpValue.color = chara.Attack - chara.Job.Atk < 0 ? Colors.Base.Red : Colors.Base.YellowGreen;
        atkUpValue.text = string.Format(atkSign, chara.Attack - chara.Job.Atk);
        var hpUpSign = chara.MaxHp - chara.Job.Hp < 0 ? StatusUpFormatMinus : StatusUpFormatPlus;
        hpUpValue.color = (chara.MaxHp - chara.Job.Hp < 0 ? Colors.Base.Red : Colors.Base.YellowGreen);
        hpUpValue.text = string.Format(hpUpSign, chara.MaxHp - chara.Job.Hp);
        // The luck difference label is always hidden; only the luck value itself is shown.
        luckUpValue.gameObject.SetActive(false);

        // With no accessory the thumbnail object is hidden, and SetEmpty still clears its
        // contents.
        accessoryThumb.gameObject.SetActive(accessory != null);
        // アクセサリーのアイコン設定
        if (accessory != null)
        {
            accessoryThumb.SetData(accessory);
        }
        else
        {
            accessoryThumb.SetEmpty();
        }
    }

    private void InitCharaStatusView(PersonCharacter chara, bool preRegistration, PersonAccessory accessory)
    {
        characterName.text = string.Format(CharacterTitleFormat, chara.CurrentJob.JobModel.Name, chara.master.Name);
        charaThumb.SetData(chara.master, chara.CurrentJob, preRegistration);
        hp.text = chara.MaxHp.ToString();
        atk.text = chara.Attack.ToString();
        luck.text = chara.CurrentJob.luck.ToString();

        var atkSign = chara.Attack - chara.CurrentJob.Atk < 0 ? StatusUpFormatMinus : StatusUpFormatPlus;
        atkUpValue.color = chara.Attack - chara.CurrentJob.Atk < 0 ? Colors.Base.Red : Colors.Base.YellowGreen;
        atkUpValue.text = string.Format(atkSign, chara.Attack - chara.CurrentJob.Atk);
        var hpUpSign = chara.MaxHp - chara.CurrentJob.Hp < 0 ? StatusUpFormatMinus : StatusUpFormatPlus;
        hpUpValue.color = chara.MaxHp - chara.CurrentJob.Hp < 0 ? Colors.Base.Red : Colors.Base.YellowGreen;
        hpUpValue.text = string.Format(hpUpSign, chara.MaxHp - chara.CurrentJob.Hp);
        luckUpValue.gameObject.SetActive(false);

        accessoryThumb.gameObject.SetActive(accessory != null);
        // アクセサリーのアイコン設定
        if (accessory != null)
        {
            accessoryThumb.SetData(accessory);
        }
        else
        {
            accessoryThumb.SetEmpty();
        }
    }

    private void InitSkillView(Job job, bool hasAutoSkillDisplay)
    {
        // Reads both skills from the job's character parameters without null checks, so the job
        // must carry both an action skill and an auto skill.
        Peldaria.ActionSkillMaster actionSkill = job.character_parameter.ActionSkill;
        skillTriggerCount.text = actionSkill.trigger_count.ToString();
        skillIcon.Init(actionSkill);
        actionSkillTitle.text = actionSkill.Name;
        actionSkillDescription.text = actionSkill.SkillDescription;

        Peldaria.AutoSkillMaster autoSkill = job.character_parameter.AutoSkill;
        autoSkillTitle.text = autoSkill.Name;

        if (hasAutoSkillDisplay)
        {
            autoSkillDescription.text = autoSkill.SkillDescription;
            disableSkillMessage.gameObject.SetActive(false);
        }
        else
        {
            autoSkillDescription.text = string.Empty;
            disableSkillMessage.gameObject.SetActive(true);
        }
    }
}
