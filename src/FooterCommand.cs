/*
 * Turns footer actions into effects. Each Goto method starts a scene change and then calls
 * SoundBankManager.UnloadSceneMove. The two setters write into the shared FooterViewModel, whose
 * handlers bound in FooterButtonViewController redraw the buttons.
 */
using Peldaria;
using UnityEngine;

public class FooterCommand
{
    /// <summary>
    /// Created in FooterController.Awake and shared with FooterButtonViewController, so writing its
    /// values is how this class reaches the button visuals.
    /// </summary>
    private FooterViewModel viewModel;

    public FooterCommand(FooterViewModel viewModel)
    {
        this.viewModel = viewModel;
    }

    public void GotoHome()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.Home);
        SoundBankManager.UnloadSceneMove();

    }

    public void GotoQuest()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.QuestMap);
        SoundBankManager.UnloadSceneMove();
    }

    public void GotoParty()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.Party);
        SoundBankManager.UnloadSceneMove();
    }

    public void GotoCharacter()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.CharacterList);
        SoundBankManager.UnloadSceneMove();
    }

    public void GotoGacha()
    {
        // Unlike the other buttons, this goes through GotoScene with a GachaSelect parameter built
        // for the Default target. GachaSelect is not a key of the footer's scene map, so reporting
        // that name would leave the highlight unchanged.
        SceneManager.GotoScene(SceneName.GachaSelect, GachaSelectSceneController.CreateParam(GachaSelectSceneController.Target.Default), false);
        SoundBankManager.UnloadSceneMove();
    }

    public void GotoMenu()
    {
        SceneManager.GotoSceneWithMenuSet(SceneName.Menu);
        SoundBankManager.UnloadSceneMove();
    }

    public void UpdateSceneName(string nextSceneName)
    {
        this.viewModel.SceneName.Value = nextSceneName;
    }

    public void SetPressedButton(FooterButtonViewController.ButtonType type)
    {
        this.viewModel.PressedButton.Value = type;
    }
}
