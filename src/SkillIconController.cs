/*
 * Sets the UISprite on the same GameObject to a common icon chosen from an ActionSkillMaster. Init
 * fetches the sprite on first use, and GetSpriteName maps the skill's type, plus its options for
 * buffs and debuffs, to one of six sprite names.
 */
using UnityEngine;
using Peldaria;

[RequireComponent(typeof(UISprite))]
public class SkillIconController : MonoBehaviour
{
    private UISprite icon;

    private static readonly string Icon33 = "com_icon_33";
    private static readonly string Icon34 = "com_icon_34";
    private static readonly string Icon35 = "com_icon_35";
    private static readonly string Icon36 = "com_icon_36";
    private static readonly string Icon37 = "com_icon_37";
    private static readonly string Icon38 = "com_icon_38";

    public void Init(ActionSkillMaster master)
    {
        // The sprite is looked up once and then reused on later calls. RequireComponent makes
        // Unity add a UISprite alongside this component.
        icon = icon ?? GetComponent<UISprite>();
        icon.spriteName = GetSpriteName(master);
    }

    private string GetSpriteName(ActionSkillMaster master)
    {
        // Attack variants share one icon, and panel-change variants share another. Buff and debuff
        // skills are classified by their options. A buff with both an attack-up and a defence-up
        // option gets Icon33, because the attack check comes first.
        switch (master.skill_type)
        {
            case ActionSkillType.attack:
            case ActionSkillType.attack_fixed:
            case ActionSkillType.attack_throgh_protections:
                return Icon35;

            case ActionSkillType.effect_buf:
                if (master.Options.Exists(o => o.option == ActionOption.effect_attack_up))
                {
                    return Icon33;
                }
                else if (master.Options.Exists(o => o.option == ActionOption.effect_defence_up))
                {
                    return Icon34;
                }
                else
                {
                    // Breaking out of the switch here, and at the debuff break below, sends buffs
                    // and debuffs without a recognised option to the warning and empty-name path.
                    break;
                }

            case ActionSkillType.effect_debuf:
                if (master.Options.Exists(o => o.option == ActionOption.effect_attack_down))
                {
                    return Icon33;
                }
                else if (master.Options.Exists(o => o.option == ActionOption.effect_defence_down))
                {
                    return Icon34;
                }
                else
                {
                    break;
                }

            case ActionSkillType.heal_hp:
                return Icon36;

            case ActionSkillType.operationable_time:
                return Icon37;

            case ActionSkillType.panelchange:
            case ActionSkillType.panelchange_heart:
            case ActionSkillType.panelchange_almighty:
                return Icon38;
        }
        // This is reached for skill types not listed above and for buffs or debuffs without a
        // matching option. The sprite name then becomes an empty string.
        Debug.LogWarning("sprite name not found");

        return string.Empty;
    }
}
