/*
 * Receives the footer's button events and forwards them to FooterCommand. Click handlers start
 * scene changes, and press handlers record which button is held so that FooterButtonViewController
 * can raise it. Init must run first, because every handler uses the stored command.
 */
using Peldaria;
using UnityEngine;

public class FooterView : MonoBehaviour
{
    /// <summary>
    /// Set by FooterController.Awake; null until then.
    /// </summary>
    FooterCommand command;

    public void Init(FooterCommand command)
    {
        this.command = command;
    }

    public void OnClickHomeButton()
    {
        this.command.GotoHome();
    }

    public void OnClickQuestButton()
    {
        this.command.GotoQuest();
    }

    public void OnClickPartyButton()
    {
        this.command.GotoParty();
    }

    public void OnClickCharacterButton()
    {
        this.command.GotoCharacter();
    }

    public void OnClickGachaButton()
    {
        this.command.GotoGacha();
    }

    public void OnClickMenuButton()
    {
        this.command.GotoMenu();
    }

    /// <summary>
    /// Press handlers only set PressedButton; nothing in this class sets it back to None. The
    /// Character and Gacha buttons map to CharacterList and CharacterGacha.
    /// </summary>
    public void OnPressHomeButton()
    {
        this.command.SetPressedButton(FooterButtonViewController.ButtonType.Home);
    }

    public void OnPressQuestButton()
    {
        this.command.SetPressedButton(FooterButtonViewController.ButtonType.Quest);
    }

    public void OnPressPartyButton()
    {
        this.command.SetPressedButton(FooterButtonViewController.ButtonType.Party);
    }

    public void OnPressCharacterButton()
    {
        this.command.SetPressedButton(FooterButtonViewController.ButtonType.CharacterList);
    }

    public void OnPressGachaButton()
    {
        this.command.SetPressedButton(FooterButtonViewController.ButtonType.CharacterGacha);
    }

    public void OnPressMenuButton()
    {
        this.command.SetPressedButton(FooterButtonViewController.ButtonType.Menu);
    }
}
