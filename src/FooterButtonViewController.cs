/*
 * Keeps the six footer buttons' looks in step with a FooterViewModel. Init binds one handler to
 * the current scene name and one to the held button, then clears every badge. A scene name change
 * is looked up in a scene-to-button map, and only the mapped button is switched to its active
 * sprite. A held-button change gives that button a larger depth than the others. Both handlers
 * walk indexes 0 to Max - 1, so the serialized array must hold one entry per ButtonType, in enum
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class FooterButtonViewController : MonoBehaviour
{
    /// <summary>
    /// Values double as indexes into buttons. None (-1) matches no index, and Max (6) is the array
    /// length, not a button.
    /// </summary>
    public enum ButtonType
    {
        None = -1,
        Quest,
        Home,
        Party,
        CharacterList,
        CharacterGacha,
        Menu,
        Max
    }

    [SerializeField, ObjectLabel("フッターの各ボタン", typeof(FooterButtonSpriteSwitch))]
    private FooterButtonSpriteSwitch[] buttons = new FooterButtonSpriteSwitch[(int)ButtonType.Max];

    private static readonly int PressedButtonDepth = 5;
    private static readonly int NonePressedButtonDepth = 1;

    /// <summary>
    /// Several scenes share one button; for example, Shop, ItemBox and MissionBingo all light Home.
    /// A scene missing from this map leaves the highlight as it was.
    /// </summary>
    private Dictionary<string, ButtonType> buttonOnScenes = new Dictionary<string, ButtonType>
    {
        { SceneName.QuestMap, ButtonType.Quest },
        { SceneName.WorldMap, ButtonType.Quest },
        { SceneName.SpecialQuestMap, ButtonType.Quest },
        { SceneName.QuestDepartureSolo, ButtonType.Quest },
        { SceneName.QuestDepartureMulti, ButtonType.Quest },
        { SceneName.QuestMultiLobby, ButtonType.Quest },
        { SceneName.QuestMultiRoom, ButtonType.Quest },
        { SceneName.Home, ButtonType.Home },
        { SceneName.Shop, ButtonType.Home },
        { SceneName.ItemBox, ButtonType.Home },
        { SceneName.Friend, ButtonType.Home },
        { SceneName.FriendList, ButtonType.Home },
        { SceneName.FriendRequest, ButtonType.Home },
        { SceneName.FriendSearchResult, ButtonType.Home },
        { SceneName.AccessoryBox, ButtonType.Home },
        { SceneName.AccessoryComposition, ButtonType.Home },
        { SceneName.AccessoryCompositionSelect, ButtonType.Home},
        { SceneName.MissionBingo, ButtonType.Home},
        { SceneName.MissionDetail, ButtonType.Home},
        { SceneName.MissionReward, ButtonType.Home},
        { SceneName.Party, ButtonType.Party },
        { SceneName.CharacterList, ButtonType.CharacterList },
        { SceneName.JobTree, ButtonType.CharacterList },
        { SceneName.CharacterGacha, ButtonType.CharacterGacha },
        { SceneName.AccessoryGacha, ButtonType.CharacterGacha },
        { SceneName.SpecialCharacterGacha, ButtonType.CharacterGacha },
        { SceneName.Menu, ButtonType.Menu },
        { SceneName.Profile, ButtonType.Menu },
        { SceneName.Settings, ButtonType.Menu },
    };

    public FooterButtonSpriteSwitch HomeButton { get { return buttons[(int)ButtonType.Home]; }}
    public FooterButtonSpriteSwitch GachaButton { get { return buttons[(int)ButtonType.CharacterGacha]; }}

    public void Init(FooterViewModel viewModel)
    {
        viewModel.SceneName.Bind(this.ChangeButtonImage);
        viewModel.PressedButton.Bind(this.SetButtonDepth);
        // Badges start hidden; FooterController turns the Home and gacha badges back on through
        // HomeButton and GachaButton.
        foreach (FooterButtonSpriteSwitch button in this.buttons)
        {
            button.SwitchBadge(false);
        }
    }

    private void ChangeButtonImage(object sender, Jackpot.PropertyChangedEventArgs<string> e)
    {
        int caseNum = -1;
        // An unknown scene name returns early instead of clearing all buttons. Trace: Profile maps
        // to Menu (5), so in the loop buttons[5] gets SwitchSprite(true) and the other five get
        // false.
        if (this.buttonOnScenes.ContainsKey(e.NewValue))
        {
            caseNum = (int)this.buttonOnScenes[e.NewValue];
        }
        else
        {
            return;
        }

        for (int i = 0; i < (int)ButtonType.Max; i++)
        {
            this.buttons[i].SwitchSprite(i == caseNum);
        }
    }

    private void SetButtonDepth(object sender, Jackpot.PropertyChangedEventArgs<ButtonType> e)
    {
        for (int i = 0; i < (int)ButtonType.Max; i++)
        {
            // For None (-1) no index matches, so every button gets NonePressedButtonDepth. For
            // Party (2), buttons[2] gets 5 and the rest get 1.
            int depth = i == (int)e.NewValue ? PressedButtonDepth : NonePressedButtonDepth;
            this.buttons[i].SetDepth(depth);
        }
    }
}
