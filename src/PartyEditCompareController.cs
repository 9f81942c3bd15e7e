/*
 * Runs the comparison popup that shows the selected slot's character beside the candidate, linking
 * two CompareItemControllers and a confirm popup to the view model. Init binds FromCharacter,
 * ToCharacter and ComparePage, so each change updates its own side, and a page change switches
 * both sides and the page markers together. Open activates this object and then opens the popup.
 * SetActiveFalse deactivates the object again and is passed to the popup setup.
 */
using Jackpot;
using Peldaria;
using UnityEngine;

public class PartyEditCompareController : MonoBehaviour
{
    [SerializeField] private CompareItemController fromCompareItem;
    [SerializeField] private CompareItemController toCompareItem;

    [SerializeField] private GameObject toStetusPageButton;
    [SerializeField] private GameObject toSkillPageButton;

    [SerializeField] private GameObject statusPageMarker;
    [SerializeField] private GameObject skillPageMarker;

    [SerializeField] private BottomViewPopup bottomViewPopup;

    public void Init(PartyEditViewModel viewModel){
        fromCompareItem.Init(viewModel);
        toCompareItem.Init(viewModel);
        {
            var popup = bottomViewPopup.SetCommon(null, SetActiveFalse);
            string message = Localizer.Translate(Jalvezo.Common.DictionaryKeys.Party.CharachangeConfirmSetChara);
            // The localized confirmation text is given to the popup along with the view model's
            // DetermineAction and CancelAction.
            popup.Init(message, viewModel.DetermineAction, viewModel.CancelAction);
        }

        viewModel.FromCharacter.Bind(UpdateFromCompareItem);
        viewModel.ToCharacter.Bind(UpdateToCompareItem);
        viewModel.ComparePage.Bind(SwitchComparePage);
    }

    public void Open(){
        // The object is activated before the popup opens inside it.
        this.gameObject.SetActive(true);
        bottomViewPopup.Open();
    }

    public void Close(){
        bottomViewPopup.Close();
    }

    private void UpdateFromCompareItem(object sender, Jackpot.PropertyChangedEventArgs<PartyEditCharacterInfo> args)
    {
        var info = args.NewValue;
        // Null values are ignored, so clearing ToCharacter leaves the last candidate on screen
        // until a new one is set.
        if(info == null) return;
        fromCompareItem.SetInfo(info);
    }

    private void UpdateToCompareItem(object sender, Jackpot.PropertyChangedEventArgs<PartyEditCharacterInfo> args)
    {
        var info = args.NewValue;
        if(info == null) return;
        toCompareItem.SetInfo(info);
    }

    private void SwitchComparePage(object sender, Jackpot.PropertyChangedEventArgs<PartyEditEnum.ComparePage> args){
        // Both sides switch together, so they always show the same page.
        this.fromCompareItem.SwitchPage(args.NewValue);
        this.toCompareItem.SwitchPage(args.NewValue);
        switch(args.NewValue){
            case PartyEditEnum.ComparePage.Status:
                statusPageMarker.SetActive(true);
                skillPageMarker.SetActive(false);
                break;
            case PartyEditEnum.ComparePage.Skill:
                statusPageMarker.SetActive(false);
                skillPageMarker.SetActive(true);
                break;
        }
    }

    private void SetActiveFalse()
    {
        this.gameObject.SetActive(false);
    }

    private void Awake()
    {
    }
}
