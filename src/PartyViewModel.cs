/*
 * Stores the party list and the selected party and character indexes in bindable values, and turns
 * index changes into calls to callbacks supplied by the view. Setting the party index wraps around
 * the list. The party change handler calls the party callback and then either refreshes character
 * 0 directly or resets the character index to 0 through its own binding. The change handlers and
 * ClickCurrentCharacter skip missing callbacks, but the ForceUpdate methods call theirs directly
 * and need them set.
 */
using Jackpot;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PartyViewModel
{
    private BindableObject<int> currentPartyIndex;
    private BindableObject<int> currentPartyCharacterIndex;

    public List<PartyInfo> PartyInfoList { get; private set; }
    public int CurrentPartyIndex{get{ return currentPartyIndex.Value; }}
    public int CurrentPartyCharacterIndex { get { return currentPartyCharacterIndex.Value; } }
    /// <summary>
    /// PartyInfoList must contain the current party index, and that party must contain the current
    /// character index.
    /// </summary>
    public PartyInfo CurrentPartyInfo{ get { return PartyInfoList[currentPartyIndex.Value]; }}
    public PartyCharacterInfo CurrentCharacterInfo {get { return CurrentPartyInfo.CharacterInfoList[currentPartyCharacterIndex.Value]; }}

    private Action<int, int, PartyInfo> changePartyFunc = null;
    private Action<int, int, PartyCharacterInfo, PartyInfo> changeCharacterFunc = null;
    private Action<PartyCharacterInfo> clickCurrentCharacterFunc = null;
    private Action<Action> update3dModels;

    public PartyViewModel(int defaultPartyIndex)
    {
        PartyInfoList = new List<PartyInfo>();

        this.currentPartyIndex = new BindableObject<int>(defaultPartyIndex);
        this.currentPartyCharacterIndex = new BindableObject<int>(0);
        this.currentPartyIndex.Bind(ChangePartyIndexCallback);
        this.currentPartyCharacterIndex.Bind(ChangePartyCharacterIndexCallback);
        this.clickCurrentCharacterFunc = null;
    }

    public void SetCurrentPartyIndex(int currentIndex){
        // The upper bound is the lower of the last list index and PartyInfo.MaxPartyIndex. With 3
        // parties and a larger maximum, 3 wraps to 0 and -1 wraps to 2.
        int maxIndex = Mathf.Min(PartyInfoList.Count-1, PartyInfo.MaxPartyIndex);
        if(currentIndex > maxIndex){
            currentIndex = 0;
        }
        if(currentIndex < 0){
            currentIndex = maxIndex;
        }
        this.currentPartyIndex.Value = currentIndex;
    }

    public void SetCurrentPartyCharacterIndex(int currentIndex){
        // Clamps without wrapping, unlike the party index. With 4 characters and a larger maximum,
        // 7 becomes 3 and -2 becomes 0.
        currentIndex = Mathf.Min(currentIndex, CurrentPartyInfo.CharacterInfoList.Count - 1);
        currentIndex = Mathf.Min(currentIndex, PartyInfo.MaxCharacterIndex);
        currentIndex = Mathf.Max(currentIndex, 0);
        this.currentPartyCharacterIndex.Value = currentIndex;
    }

    public void SetBindCurrentPartyIndex(Action<int, int, PartyInfo> binder)
    {
        this.changePartyFunc = binder;
    }

    public void SetBindCurrentPartyCharacterIndex(Action<int, int, PartyCharacterInfo, PartyInfo> binder)
    {
        this.changeCharacterFunc = binder;
    }

    public void SetClickCurrentCharacterFunc(Action<PartyCharacterInfo> func){
        this.clickCurrentCharacterFunc = func;
    }

    public void ClickCurrentCharacter(){
        if(this.clickCurrentCharacterFunc == null) return;
        this.clickCurrentCharacterFunc(CurrentCharacterInfo);
    }

    public void ForceUpdateCurrentPartyIndex()
    {
        // The current index is passed as both old and new, for a refresh without a move.
        this.changePartyFunc(CurrentPartyIndex, CurrentPartyIndex, CurrentPartyInfo);
    }

    public void ForceUpdateCurrentCharacterIndex()
    {
        this.changeCharacterFunc(CurrentPartyCharacterIndex, CurrentPartyCharacterIndex, CurrentCharacterInfo, CurrentPartyInfo);
    }

    public void SetUpdate3dModelsFunc(Action<Action> func)
    {
        this.update3dModels = func;
    }

    public void RunUpdate3dModelsFunc(Action callback)
    {
        if(this.update3dModels == null) return;
        this.update3dModels(callback);
    }

    private void ChangePartyIndexCallback(object sender, Jackpot.PropertyChangedEventArgs<int> args)
    {
        if(this.changePartyFunc == null) return;
        
        // The old index is raised to at least 0 before it reaches the callback.
        this.changePartyFunc(Mathf.Max(args.OldValue, 0), args.NewValue, CurrentPartyInfo);
        
        // When the character index is already 0, the character callback is called directly.
        // Otherwise, setting it to 0 reaches the callback through
        // ChangePartyCharacterIndexCallback.
        if(CurrentPartyCharacterIndex == 0)
        {
            if(this.changeCharacterFunc != null)
            {
                this.changeCharacterFunc(0, 0, CurrentCharacterInfo, CurrentPartyInfo);
            }
        }
        else
        {
            SetCurrentPartyCharacterIndex(0);
        }
    }

    private void ChangePartyCharacterIndexCallback(object sender, Jackpot.PropertyChangedEventArgs<int> args)
    {
        if(this.changeCharacterFunc == null) return;
        
        this.changeCharacterFunc(args.OldValue, args.NewValue, CurrentCharacterInfo, CurrentPartyInfo);
    }
}
