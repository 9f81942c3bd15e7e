/*
 * One row of the character list. Setup shows a character's name, description, job icon and
 * thumbnail, or hides the row for null. A click reports the stored character to the handler given
 * in Init.
 */
using UnityEngine;
using System.Collections.Generic;

using Daughters;
using Peldaria;
using Jackpot;

public class CharacterListItemController : MonoBehaviour
{
    [SerializeField] private UISprite jobIcon;
    [SerializeField] private UILabel charaName;
    [SerializeField] private UILabel profileText;
    [SerializeField] private CharacterListThumbnailController thumbController;

    private PersonCharacter chara;
    private System.Action<PersonCharacter> onClickItem;
    /// <summary>
    /// Icons are keyed by initial job kind, and full shares the sword icon with attacker. A kind
    /// missing from this table throws in Setup.
    /// </summary>
    private static Dictionary<JobKind, string> JobIconName = new Dictionary<JobKind, string>()
    {
        { JobKind.attacker, "com_icon_11" },
        { JobKind.wizard, "com_icon_12" },
        { JobKind.shooter, "com_icon_13" },
        { JobKind.full, "com_icon_11" },
    };

    public void Init(System.Action<PersonCharacter> onClickItem)
    {
        chara = null;
        this.onClickItem = onClickItem;
    }

    public void Setup(PersonCharacter chara = null)
    {
        this.chara = chara;
        
        // Hidden rows keep null as their character.
        gameObject.SetActive(chara != null);
        if (chara == null)
        {
            return;
        }

        charaName.text = chara.master.Name;
        profileText.text = chara.master.Description;
        jobIcon.spriteName = JobIconName[chara.InitialJob.master.kind];
        thumbController.Init(chara.master);
    }

    public void OnClickMySelf()
    {
        onClickItem(chara);
    }
}
